/*
 * The _template texts are composite formats to fill with string.Format: DriversUpToDate_template
 * with "X" gives "X drivers are up to date".
 */
namespace PrerequisiteCheck
{
	// The texts that Main.cs shows, named at their uses.
	internal static class StringResources
	{
		internal const string GpuPrerequisiteCheck = "GPU prerequisite check";
		internal const string PrerequisiteCheck = "Prerequisite check";
		internal const string GpuAccelerationIsSupported_template = "GPU acceleration ({0}) is supported";
		/// <summary>
		/// Joins two texts with a period and a space: "A" and "b" give "A. b".
		/// </summary>
		internal const string NVidiaCUDAUnavailable_template = "{0}. {1}";
		internal const string GpuAccelerationNotSupported = "GPU acceleration is not supported";
		internal const string AccelerationNotAvailable = "no supported graphics card was found";
		internal const string DriversNotUpToDate_template = "{0} drivers are not up to date";
		internal const string DriversUpToDate_template = "{0} drivers are up to date";
		internal const string CodecPackOutOfDate_template = "Codec pack {0} is out of date";
		internal const string CodecPackUpToDate_template = "Codec pack {0} is up to date";
		internal const string KLite64Note = "The 64-bit codec pack is needed on a 64-bit system";
	}
}
