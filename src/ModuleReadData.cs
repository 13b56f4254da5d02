/*
 * Holds one antenna check as public fields with no validation; the tests build lists of these and
 * export them through ProgramLog.addXlsx2.
 */
using System;

namespace ModuleReaderManager
{
    /// <summary>
    /// 天线检测记录:天线、频率、连接状态、回波损耗(0.1dB)、模块温度、时间
    /// </summary>
    public class ModuleReadData
    {
        public int Antx;
        public int Fre;
        public bool AntConect;
        public float AntRl;
        public int ModuTemp;
        public string Time;
    }
}
