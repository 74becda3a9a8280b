using System;
using System.Runtime.InteropServices;

namespace mycputemp
{
    /// <summary>
    /// The COM event source that CpuSensorReader names; it raises no events.
    /// </summary>
    [Guid("3B8C5E2A-9D41-4F6B-A7E0-52C19D8F6B34")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface mycputemp_Events
    {
    }
}
