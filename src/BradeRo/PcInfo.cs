/*
 * Collects system details as labelled strings: the OS version and edition from Environment and the
 * registry, OS and process bitness, runtime and registry .NET versions, host and machine names,
 * and memory figures read through WMI from Win32_OperatingSystem. The fixed properties are
 * computed once, when a PcInfo is constructed, while MemoryInfo queries WMI again on every read.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Management;
using Microsoft.Win32;

namespace BradeRo
{
    public class PcInfo
    {
        public string OS_Version { get; } = "OS_Version：" + Environment.OSVersion.VersionString;

        /// <summary>
        /// Registry.GetValue returns the supplied "" default when the value is absent under an
        /// existing key, so the label then ends with nothing after the colon.
        /// </summary>
        private static string GetRegistryValue(string Keyname, string Valuename)
        {
            object RegValue = Registry.GetValue(Keyname, Valuename, "");
            return RegValue.ToString();
        }

        public string OS_Product_Name { get; } = "OS_Product_Name：" + GetRegistryValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion", "ProductName");

        public string OS_Release { get; } = "OS_Release：" + GetRegistryValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion", "ReleaseId");

        public string OS_Build { get; } = "OS_Build：" + GetRegistryValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion", "CurrentBuild");

        /// <summary>
        /// The bitness of the operating system; Process_Bit below can differ, e.g. a 32-bit process
        /// on a 64-bit OS.
        /// </summary>
        public string OS_Bit { get; } = "OS_Bit：" + (Environment.Is64BitOperatingSystem ? "64 bit" : "32 bit").ToString();

        public string Process_Bit { get; } = "Process_Bit：" + (Environment.Is64BitProcess ? "64 bit" : "32 bit").ToString();

        /// <summary>
        /// The version of the running CLR, read from Environment rather than from the registry
        /// entries below.
        /// </summary>
        public string DotNet_Ver { get; } = "DotNet_Ver：" + Environment.Version.ToString();

        public string Reg_DotNet_Ver { get; } = "Reg_DotNet_Ver：" + GetRegistryValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\NET Framework Setup\\NDP\\v4\\Full", "Version"); //"4.8.03761"

        public string Reg_DotNet_Release { get; } = "Reg_DotNet_Release：" + GetRegistryValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\NET Framework Setup\\NDP\\v4\\Full", "Release"); //.Net 4.8 528040

        /// <summary>
        /// The host name as reported by DNS, kept alongside the machine name from Environment.
        /// </summary>
        public string Host_Name { get; } = "Host_Name：" + Dns.GetHostName();

        public string Machine_Name { get; } = "Machine_Name：" + Environment.MachineName;

        /// <summary>
        /// Interleaves the four parallel lists into groups of four per instance, in the order total
        /// visible, free physical, total virtual, free virtual; one instance yields four strings.
        /// </summary>
        public List<string> MemoryInfo
        {
            get
            {
                List<string> TotalVisibleMemorySize;
                List<string> FreePhysicalMemory;
                List<string> TotalVirtualMemorySize;
                List<string> FreeVirtualMemory;
                int Num = GetPcMemory(out TotalVisibleMemorySize, out FreePhysicalMemory, out TotalVirtualMemorySize, out FreeVirtualMemory);
                List<string> MText = new List<string>();
                for (int i = 0; i < Num; i++)
                {
                    MText.Add(TotalVisibleMemorySize[i]);
                    MText.Add(FreePhysicalMemory[i]);
                    MText.Add(TotalVirtualMemorySize[i]);
                    MText.Add(FreeVirtualMemory[i]);
                }
                return MText;
            }
        }

        /// <summary>
        /// Returns the instance count, which is also the length of each out list. Every string is
        /// prefixed with its property name and instance index, e.g. "FreePhysicalMemory[0]："
        /// followed by the raw WMI value.
        /// </summary>
        public int GetPcMemory(out List<string> TotalVisibleMemorySize, out List<string> FreePhysicalMemory, out List<string> TotalVirtualMemorySize, out List<string> FreeVirtualMemory)
        {
            ManagementClass ManageClass = new ManagementClass("Win32_OperatingSystem");
            ManagementObjectCollection ManageObjGroup = ManageClass.GetInstances();

            TotalVisibleMemorySize = new List<string>();
            FreePhysicalMemory = new List<string>();
            TotalVirtualMemorySize = new List<string>();
            FreeVirtualMemory = new List<string>();
            int Cnt = 0;
            foreach (ManagementObject ManageObj in ManageObjGroup)
            {
                TotalVisibleMemorySize.Add("TotalVisibleMemorySize[" + Cnt.ToString() + "]：" + ManageObj["TotalVisibleMemorySize"].ToString());
                FreePhysicalMemory.Add("FreePhysicalMemory[" + Cnt.ToString() + "]：" + ManageObj["FreePhysicalMemory"].ToString());
                TotalVirtualMemorySize.Add("TotalVirtualMemorySize[" + Cnt.ToString() + "]：" + ManageObj["TotalVirtualMemorySize"].ToString());
                FreeVirtualMemory.Add("FreeVirtualMemory[" + Cnt.ToString() + "]：" + ManageObj["FreeVirtualMemory"].ToString());
                Cnt++;
                // Each object is disposed once its four values are copied, and the collection and
                // class are disposed after the loop.
                ManageObj.Dispose();
            }
            ManageObjGroup.Dispose();
            ManageClass.Dispose();
            return Cnt;
        }
    }
}
