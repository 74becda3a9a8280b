using System;
using System.IO;
using System.Runtime.InteropServices;
using mycputemp;
using Xunit;

// One class, as every test sets the SENSORS_ROOT variable that the stand-in reads.
public class CpuSensorReaderTests
{
    // Writes pairs of relative path and content under a new folder and points SENSORS_ROOT at it.
    static mycputemp_Interface Reader(params string[] files)
    {
        string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(root);
        for (int i = 0; i < files.Length; i += 2)
        {
            string path = Path.Combine(root, files[i]);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, files[i + 1]);
        }
        Environment.SetEnvironmentVariable("SENSORS_ROOT", root);
        return new CpuSensorReader();
    }

    const string Hwmon = "sys/class/hwmon/hwmon";

    [Fact]
    public void GetTempSkipsZeroAndGpuReadings()
    {
        var reader = Reader(Hwmon + "0/name", "amdgpu", Hwmon + "0/temp1_input", "30000",
            Hwmon + "1/name", "coretemp", Hwmon + "1/temp1_input", "0",
            Hwmon + "1/temp2_input", "45500", Hwmon + "1/temp3_input", "60000");
        Assert.Equal(46, reader.GetTemp());
    }

    [Fact]
    public void GetLoadReadsCpuTotal()
    {
        // Eight ticks 100 0 100 700 100 0 0 0 give idle 700+100=800 of a total of 1000. With both
        // baselines still 0, the load is 100*(1-800/1000)=20.
        Assert.Equal(20, Reader("proc/stat", "cpu  100 0 100 700 100 0 0 0 0 0\ncpu0 9 9 9 9 9 9 9 9 0 0\n").GetLoad());
    }

    [Fact]
    public void GetGPUTempGivesLastAdapter()
    {
        var reader = Reader(Hwmon + "0/name", "amdgpu", Hwmon + "0/temp1_input", "50000",
            Hwmon + "1/name", "nouveau", Hwmon + "1/temp1_input", "70000");
        // Ordinal sort puts hwmon0 first, so the nouveau adapter at 70 degrees is added after the
        // amdgpu one at 50.
        Assert.Equal(70, reader.GetGPUTemp());
    }

    [Fact]
    public void GetGPULoadReadsBusyPercent()
    {
        var reader = Reader(Hwmon + "0/name", "radeon", Hwmon + "0/temp1_input", "50000",
            Hwmon + "0/device/gpu_busy_percent", "35");
        Assert.Equal(35, reader.GetGPULoad());
    }

    [Fact]
    public void EmptyFolderGivesZeros()
    {
        var reader = Reader();
        Assert.Equal(new[] { 0, 0, 0, 0 },
            new[] { reader.GetTemp(), reader.GetLoad(), reader.GetGPUTemp(), reader.GetGPULoad() });
    }

    [Fact]
    public void ComSourceInterfacesNamesEvents()
    {
        var source = (ComSourceInterfacesAttribute)Attribute.GetCustomAttribute(typeof(CpuSensorReader), typeof(ComSourceInterfacesAttribute));
        Assert.Equal(typeof(mycputemp_Events), Type.GetType(source.Value));
    }
}
