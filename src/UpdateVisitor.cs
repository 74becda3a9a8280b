using OpenHardwareMonitor.Hardware;
using System;
using System.Runtime.InteropServices;

namespace mycputemp
{
    /// <summary>
    /// Update visitor
    /// </summary>
    [Guid("61F70257-0072-4324-8BE7-B52B0522091C")]
    public class UpdateVisitor : IVisitor
    {
        #region IVisitor implementation

        /// <summary>
        /// Visit a computer
        /// </summary>
        /// <param name="computer"></param>
        public void VisitComputer(IComputer computer)
        {
            // Walking the computer hands each top-level hardware item to VisitHardware below.
            computer.Traverse(this);
        }

        /// <summary>
        /// Visit a hardware
        /// </summary>
        /// <param name="hardware"></param>
        public void VisitHardware(IHardware hardware)
        {
            // Sensor values are refreshed only here, so a reader that skips this visitor sees
            // stale or empty values.
            hardware.Update();
            // Sub-hardware is not reached by the computer traversal, so it is visited explicitly.
            foreach (IHardware subHardware in hardware.SubHardware)
                subHardware.Accept(this);
        }

        /// <summary>
        /// Visit a sensor
        /// </summary>
        /// <param name="sensor"></param>
        public void VisitSensor(ISensor sensor) { }

        /// <summary>
        /// Visit a parameter
        /// </summary>
        /// <param name="parameter"></param>
        public void VisitParameter(IParameter parameter) { }

        #endregion
    }
}
