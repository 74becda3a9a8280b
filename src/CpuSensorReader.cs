/*
 * Reads CPU and GPU temperature and load through OpenHardwareMonitor and exposes them to COM
 * clients as whole numbers. Each public method builds its own Computer, opens it, enables CPU and
 * GPU monitoring, refreshes the readings with UpdateVisitor, scans the hardware for one kind of
 * sensor, closes the Computer and returns the value. No state is kept between calls, so each call
 * stands alone, and a method returns 0 when no matching sensor is found.
 */
using OpenHardwareMonitor.Hardware;
using System;
using System.Runtime.InteropServices;

namespace mycputemp
{
    /// <summary>
    /// ClassInterfaceType.None means COM clients reach this class only through mycputemp_Interface;
    /// the event interface is named by its assembly-qualified string, and the Guid fixes the class
    /// identity.
    /// </summary>
    [
        ClassInterface(ClassInterfaceType.None),
        ComSourceInterfaces("mycputemp.mycputemp_Events, mycputemp, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null"),
        Guid("206DE9FB-F3F0-44BB-96F8-C5C642FAA4FA")
    ]
    public class CpuSensorReader : mycputemp_Interface
    {
        /// <summary>
        /// Returns the first non-zero CPU temperature, in hardware order and then sensor order; if
        /// every matching sensor reads 0 or none exists, the result is 0.
        /// </summary>
        public int GetTemp()
        {
            UpdateVisitor uVisitor = new UpdateVisitor();
            Computer pc = new Computer();
            pc.Open();
            pc.CPUEnabled = true;//enable counters
            pc.GPUEnabled = true;
            // The visitor calls Update on each hardware item and its sub-hardware, so sensor
            // values are current before they are read below.
            pc.Accept(uVisitor);

            int tmp = 0;
            int cnt = 0;
            //For CPU check hardwareType == Hardware.CPU
            for (int i = 0; i < pc.Hardware.Length; i++)
            {
                if (pc.Hardware[i].HardwareType == HardwareType.CPU)
                {
                    for (int j = 0; j < pc.Hardware[i].Sensors.Length; j++)
                    {
                        pc.Hardware[i].Sensors.ToString();

                        if (pc.Hardware[i].Sensors[j].SensorType == SensorType.Temperature)
                        {
                            // Value is a nullable float, so a null reading becomes 0, and
                            // fractions round to the nearest even integer, e.g. 44.5 gives 44 and
                            // 45.5 gives 46.
                            tmp = Convert.ToInt32(pc.Hardware[i].Sensors[j].Value);
                            //some sensors return 0 in this field, so eliminate the zeros:
                            if (tmp != 0)
                            {
                                // The Computer is closed on this early return as well as at the
                                // end of the method.
                                pc.Close();
                                return tmp;
                            }
                            cnt++;
                        }
                    }
                }
            }
            pc.Close();
            return (tmp);
        }

        /// <summary>
        /// Looks only for a load sensor named exactly "CPU Total"; if several CPUs have one, the
        /// last match wins, e.g. readings of 30 then 50 return 50.
        /// </summary>
        public int GetLoad()
        {
            UpdateVisitor uVisitor = new UpdateVisitor();
            Computer pc = new Computer();
            pc.Open();
            pc.CPUEnabled = true;//enable counters
            pc.GPUEnabled = true;
            pc.Accept(uVisitor);

            int tmp = 0;
            int cnt = 0;
            //For CPU check hardwareType == Hardware.CPU
            for (int i = 0; i < pc.Hardware.Length; i++)
            {
                if (pc.Hardware[i].HardwareType == HardwareType.CPU)
                {
                    for (int j = 0; j < pc.Hardware[i].Sensors.Length; j++)
                    {
                        pc.Hardware[i].Sensors.ToString();

                        //for CPU: (SensorType) = "Load" (Name)= "CPU Total"

                        if (pc.Hardware[i].Sensors[j].SensorType == SensorType.Load && pc.Hardware[i].Sensors[j].Name == "CPU Total")
                        {
                            tmp = Convert.ToInt32(pc.Hardware[i].Sensors[j].Value);
                            cnt++;
                        }
                    }
                }
            }
            pc.Close();
            return (tmp);
        }

        /// <summary>
        /// Only Nvidia and ATI GPUs are checked, and only a temperature sensor named "GPU Core"; as
        /// in GetLoad, the last match is returned, and 0 if there is none.
        /// </summary>
        public int GetGPUTemp()
        {
            UpdateVisitor uVisitor = new UpdateVisitor();
            Computer pc = new Computer();
            pc.Open();
            pc.CPUEnabled = true;//enable counters
            pc.GPUEnabled = true;
            pc.Accept(uVisitor);

            int tmp = 0;
            int cnt = 0;
            //For GPU check hardwareType == Hardware.GpuNvidia or Hardware.GpuAti
            for (int i = 0; i < pc.Hardware.Length; i++)
            {
                if (pc.Hardware[i].HardwareType == HardwareType.GpuNvidia || pc.Hardware[i].HardwareType == HardwareType.GpuAti)
                {
                    for (int j = 0; j < pc.Hardware[i].Sensors.Length; j++)
                    {
                        pc.Hardware[i].Sensors.ToString();
                        if (pc.Hardware[i].Sensors[j].SensorType == SensorType.Temperature && pc.Hardware[i].Sensors[j].Name == "GPU Core")
                        {
                            tmp = Convert.ToInt32(pc.Hardware[i].Sensors[j].Value);
                            cnt++;
                        }
                    }
                }
            }
            pc.Close();
            return (tmp);
        }

        /// <summary>
        /// Same scan as GetGPUTemp, but it reads the load sensor named "GPU Core" instead of the
        /// temperature sensor.
        /// </summary>
        public int GetGPULoad()
        {
            UpdateVisitor uVisitor = new UpdateVisitor();
            Computer pc = new Computer();
            pc.Open();
            pc.CPUEnabled = true;//enable counters
            pc.GPUEnabled = true;
            pc.Accept(uVisitor);

            int tmp = 0;
            int cnt = 0;
            //For GPU check hardwareType == Hardware.GpuNvidia or Hardware.GpuAti
            for (int i = 0; i < pc.Hardware.Length; i++)
            {
                if (pc.Hardware[i].HardwareType == HardwareType.GpuNvidia || pc.Hardware[i].HardwareType == HardwareType.GpuAti)
                {
                    for (int j = 0; j < pc.Hardware[i].Sensors.Length; j++)
                    {
                        pc.Hardware[i].Sensors.ToString();
                        if (pc.Hardware[i].Sensors[j].SensorType == SensorType.Load && pc.Hardware[i].Sensors[j].Name == "GPU Core")
                        {
                            tmp = Convert.ToInt32(pc.Hardware[i].Sensors[j].Value);
                            cnt++;
                        }
                    }
                }
            }
            pc.Close();
            return (tmp);
        }
    }
}
