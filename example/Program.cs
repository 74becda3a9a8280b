using System;
using mycputemp;

// Does a COM client's part: creates mycputemp.CpuSensorReader and prints its four readings.
class Program
{
    static void Main()
    {
        mycputemp_Interface reader = new CpuSensorReader();
        Console.WriteLine("CPU temperature: " + reader.GetTemp());
        Console.WriteLine("CPU load: " + reader.GetLoad());
        Console.WriteLine("GPU temperature: " + reader.GetGPUTemp());
        Console.WriteLine("GPU load: " + reader.GetGPULoad());
    }
}
