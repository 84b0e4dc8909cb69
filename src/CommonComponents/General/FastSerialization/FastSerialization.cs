/*
 * Frames each serialized object in a binary stream and reports read problems to a log. The writer
 * puts a type id, a version and a placeholder count, the object's content follows, and PostWrite
 * fills in the count and appends the type id as a trailer. The reader checks the same frame in the
 * same order and logs any mismatch under the owner's type name.
 */
using System.IO;

namespace CalroVex.CommonComponents.General.FastSerialization
{
	public enum FastSerializationLogEventType
	{
		ReadError
	}

	public interface IFastSerializationLog
	{
		void Add(string message, FastSerializationLogEventType eventType, string source);
	}

	/// <summary>
	/// Header: type id, version, content byte count; trailer: the type id again.
	/// </summary>
	public class FastSerializationWriteHelper2(short objectTypeId, byte version, BinaryWriter writer)
	{
		private long countPosition;

		public void PreWrite()
		{
			writer.Write(objectTypeId);
			writer.Write(version);
			countPosition = writer.BaseStream.Position;
			writer.Write(0);
		}

		public void PostWrite()
		{
			long end = writer.BaseStream.Position;
			writer.BaseStream.Position = countPosition;
			// The count leaves out its own four bytes: with the count at position 3 and the end at
			// 20, the content is 20 - 3 - 4 = 13 bytes.
			writer.Write((int)(end - countPosition - sizeof(int)));
			writer.BaseStream.Position = end;
			writer.Write(objectTypeId);
		}
	}

	public class FastSerializationReadHelper2(short objectTypeId, byte version, BinaryReader reader, IFastSerializationLog log, object owner)
	{
		public bool PreRead(out byte objectVersion, out int objectByteCount)
		{
			short id = reader.ReadInt16();
			objectVersion = reader.ReadByte();
			objectByteCount = reader.ReadInt32();
			// Any version up to the known one is accepted. A newer version or another id is
			// refused, although all three header fields have already been consumed.
			if (id == objectTypeId && objectVersion <= version)
				return true;
			LogError($"Object type {id} version {objectVersion} is not {objectTypeId} version {version}");
			return false;
		}

		public void PostRead()
		{
			short trailer = reader.ReadInt16();
			if (trailer != objectTypeId)
				LogError($"Bad trailer {trailer}");
		}

		private void LogError(string message)
		{
			log.Add(message, FastSerializationLogEventType.ReadError, owner.GetType().Name);
		}
	}
}
