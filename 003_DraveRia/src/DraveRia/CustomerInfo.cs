/*
 * Static naming strings for drive label, production names and priority name, shared within the
 * assembly.
 */
namespace DraveRia
{
	internal class CustomerInfo
	{
		// Fields
		public static string m_DriveLabel = "AutoProject";
		public static string m_NssProductionName = "velriTia";
		public static string m_PriorityName = "ViewSync3";
		public static string m_ProductionName = "AutoProject Key";

		// Methods
		public CustomerInfo()
		{
		}
	}
}
