// Stand-in for OpenHardwareMonitorLib: only the members that mycputemp calls. It reads the Linux
// kernel's proc/stat and sys/class/hwmon files under the folder that SENSORS_ROOT names (default /).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace OpenHardwareMonitor.Hardware
{
    public enum HardwareType { CPU, GpuNvidia, GpuAti }

    public enum SensorType { Temperature, Load }

    public interface IVisitor
    {
        void VisitComputer(IComputer computer);
        void VisitHardware(IHardware hardware);
        void VisitSensor(ISensor sensor);
        void VisitParameter(IParameter parameter);
    }

    public interface IComputer
    {
        void Traverse(IVisitor visitor);
    }

    public interface IParameter { }

    public interface ISensor
    {
        SensorType SensorType { get; }
        string Name { get; }
        float? Value { get; }
    }

    public interface IHardware
    {
        HardwareType HardwareType { get; }
        ISensor[] Sensors { get; }
        IHardware[] SubHardware { get; }
        void Update();
        void Accept(IVisitor visitor);
    }

    class Sensor : ISensor
    {
        public SensorType SensorType { get; set; }
        public string Name { get; set; }
        public float? Value { get; set; }
        public Func<float?> Read;
    }

    class Hardware : IHardware
    {
        readonly List<Sensor> sensors = new List<Sensor>();
        public HardwareType HardwareType { get; set; }
        public ISensor[] Sensors { get { return sensors.ToArray(); } }
        public IHardware[] SubHardware { get { return new IHardware[0]; } }

        public void Add(SensorType type, string name, Func<float?> read)
        {
            sensors.Add(new Sensor { SensorType = type, Name = name, Read = read });
        }

        public void Update()
        {
            foreach (Sensor sensor in sensors)
                sensor.Value = sensor.Read();
        }

        public void Accept(IVisitor visitor) { visitor.VisitHardware(this); }
    }

    public class Computer : IComputer
    {
        readonly List<IHardware> hardware = new List<IHardware>();
        bool open, cpu, gpu;

        public IHardware[] Hardware { get { return hardware.ToArray(); } }

        public bool CPUEnabled
        {
            get { return cpu; }
            // Setting this to false while open leaves the CPU hardware in the list in this stub,
            // whereas OpenHardwareMonitorLib removes it.
            set { if (value && !cpu && open) AddCpu(); cpu = value; }
        }

        public bool GPUEnabled
        {
            get { return gpu; }
            // Likewise, turning GPUs off while open keeps their hardware here, whereas the library
            // removes it.
            set { if (value && !gpu && open) AddGpus(); gpu = value; }
        }

        public void Open()
        {
            if (open) return;
            open = true;
            if (cpu) AddCpu();
            if (gpu) AddGpus();
        }

        public void Close()
        {
            hardware.Clear();
            open = false;
        }

        public void Accept(IVisitor visitor) { visitor.VisitComputer(this); }

        public void Traverse(IVisitor visitor)
        {
            foreach (IHardware item in hardware)
                item.Accept(visitor);
        }

        static string Root(string path)
        {
            return Path.Combine(Environment.GetEnvironmentVariable("SENSORS_ROOT") ?? "/", path);
        }

        static string[] Sorted(string[] paths)
        {
            return paths.OrderBy(p => p, StringComparer.Ordinal).ToArray();
        }

        // hwmon folders in name order, each with the text of its name file.
        static IEnumerable<KeyValuePair<string, string>> Hwmons()
        {
            string dir = Root("sys/class/hwmon");
            if (!Directory.Exists(dir)) yield break;
            foreach (string folder in Sorted(Directory.GetDirectories(dir, "hwmon*")))
                yield return new KeyValuePair<string, string>(folder, ReadText(Path.Combine(folder, "name")));
        }

        static string ReadText(string file)
        {
            return File.Exists(file) ? File.ReadAllText(file).Trim() : null;
        }

        static float? ReadNumber(string file, float scale)
        {
            float number;
            return float.TryParse(ReadText(file), NumberStyles.Float, CultureInfo.InvariantCulture, out number)
                ? number / scale : (float?)null;
        }

        void AddCpu()
        {
            Hardware cpuHardware = new Hardware { HardwareType = HardwareType.CPU };
            long lastIdle = 0, lastTotal = 0;
            cpuHardware.Add(SensorType.Load, "CPU Total", () =>
            {
                string line = (ReadText(Root("proc/stat")) ?? "").Split('\n')
                    .FirstOrDefault(l => l.StartsWith("cpu "));
                if (line == null) return null;
                long[] ticks = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries)
                    .Skip(1).Take(8).Select(long.Parse).ToArray();
                long idle = ticks.Skip(3).Take(2).Sum(), total = ticks.Sum();
                float? load = total > lastTotal ? 100f * (1 - (float)(idle - lastIdle) / (total - lastTotal)) : (float?)null;
                lastIdle = idle;
                lastTotal = total;
                return load;
            });
            foreach (var hwmon in Hwmons().Where(h => h.Value == "coretemp" || h.Value == "k10temp" || h.Value == "cpu_thermal"))
                foreach (string file in Sorted(Directory.GetFiles(hwmon.Key, "temp*_input")))
                    cpuHardware.Add(SensorType.Temperature, Path.GetFileName(file).Replace("_input", ""), () => ReadNumber(file, 1000));
            hardware.Add(cpuHardware);
        }

        void AddGpus()
        {
            foreach (var hwmon in Hwmons())
            {
                HardwareType type;
                if (hwmon.Value == "amdgpu" || hwmon.Value == "radeon") type = HardwareType.GpuAti;
                else if (hwmon.Value == "nouveau") type = HardwareType.GpuNvidia;
                else continue;
                Hardware gpuHardware = new Hardware { HardwareType = type };
                string folder = hwmon.Key, busy = Path.Combine(folder, "device/gpu_busy_percent");
                gpuHardware.Add(SensorType.Temperature, "GPU Core", () => ReadNumber(Path.Combine(folder, "temp1_input"), 1000));
                if (File.Exists(busy))
                    gpuHardware.Add(SensorType.Load, "GPU Core", () => ReadNumber(busy, 1));
                hardware.Add(gpuHardware);
            }
        }
    }
}
