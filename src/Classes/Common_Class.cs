/*
 * Shares the main window reference and formats the executing assembly's version, with or without a
 * local build prefix.
 */
using System.Reflection;

namespace Connection_Scanner_V3.Classes
{
	internal class Common_Class
	{
		public static MainWindow RootWindow;

		public static string Version_Number(bool Number_Only = false)
		{
			if (!Number_Only)
			{
				return $"Local Build: ND-{Assembly.GetExecutingAssembly().GetName().Version}";
			}
			return $"{Assembly.GetExecutingAssembly().GetName().Version}";
		}
	}
}
