/*
 * Guards against null arguments by throwing ArgumentNullException, whose parameter name is always
 * "parameter".
 */
using System;

namespace CalroVex.CommonComponents.General
{
	public static class CheckParameter
	{
		public static void ForNull(object parameter)
		{
			if (parameter == null)
				throw new ArgumentNullException(nameof(parameter));
		}
	}
}
