using System;
using System.Runtime.InteropServices;

namespace mycputemp
{
    /// <summary>
    /// Defines the method signatures for the class CpuSensorReader.
    /// </summary>
    [Guid("F4E7EFA9-70B2-4E0B-AE03-18C405585EF7")]
    public interface mycputemp_Interface
    {
        /// <summary>
        /// Only GetTemp has a fixed dispatch id; the other members get ids assigned automatically,
        /// so reordering them can change how late-bound callers reach them.
        /// </summary>
        [DispId(4)]
        int GetTemp();
        int GetLoad();
        int GetGPUTemp();
        int GetGPULoad();
    }
}
