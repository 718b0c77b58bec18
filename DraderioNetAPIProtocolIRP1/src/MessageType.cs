/*
 * Maps each message class name to its command code, and builds the reverse map once. The keys are
 * class names, so renaming a class needs the same change here. Codes must stay distinct, or the
 * reverse map keeps only the last class given a code.
 */
using System.Collections.Generic;

namespace Draderio.NetAPI.Protocol.IRP1
{
    /// <summary>
    /// Command code of every message class. A reply or report carries its command's code; 0x09xx
    /// codes are sent as two type bytes. msgType is the reverse map, used for frames nobody waits for.
    /// </summary>
    public static class MessageType
    {
        /// <summary>
        /// Codes 0x0910 and up do not fit one byte; for example, 0x0910 and SysConfig_500's 0x10
        /// share a low byte but are separate keys.
        /// </summary>
        public static readonly Dictionary<string, uint> msgClass = new Dictionary<string, uint>
        {
            { "Gpi_800", 0x01 }, { "SysQuery_800", 0x02 }, { "SysCheck_800", 0x03 }, { "ResetReader_800", 0x04 },
            { "SysConfig_ZW", 0x05 }, { "SysQuery_ZW", 0x06 },

            { "SysConfig_500", 0x10 }, { "SysQuery_500", 0x11 }, { "BaudRateMode_500", 0x12 }, { "Buzzer_500", 0x13 },
            { "DataSentMode_500", 0x14 }, { "DataSentTime_500", 0x15 }, { "EnableDhcp_500", 0x16 }, { "DisableDhcp_500", 0x17 },
            { "QueryDhcp_500", 0x18 }, { "PcIpsConfig_500", 0x19 }, { "PcIpsQuery_500", 0x1A }, { "ServerClientConfig_500", 0x1B },
            { "ServerClientQuery_500", 0x1C }, { "PcSendTime_500", 0x1D }, { "PowerOn_500", 0x1E }, { "PowerOff_500", 0x1F },
            { "PowerParamConfig_500", 0x20 }, { "FreqConfig_500", 0x21 }, { "FreqQuery_500", 0x22 }, { "AntennaInspect_500", 0x23 },
            { "IODevices_500", 0x24 }, { "IODevices_502C", 0x25 }, { "ReadModeTrigger_500", 0x26 }, { "RelayStartState_500", 0x27 },
            { "ResetToFactoryDefault_500", 0x28 }, { "RssiLimitConfig_500", 0x29 }, { "StartReaderAndReading_500", 0x2A },
            { "TagUpInterval_500", 0x2B }, { "TemperatureAndHumidityQuery_500", 0x2C }, { "WhiteList_500", 0x2D },
            { "WhiteListDownLoad_500", 0x2E }, { "WhiteListQuery_500", 0x2F }, { "WiegandMode_500", 0x30 }, { "WorkModeSet_500", 0x31 },

            { "ReadTag", 0x40 }, { "SelectTag_6C", 0x41 }, { "WriteEpc", 0x42 }, { "WriteTag_6C", 0x43 },
            { "WriteTagNoPassWord_6C", 0x44 }, { "LockTag_R6", 0x45 }, { "MarginRead_6C", 0x46 }, { "EpcFilter_6C", 0x47 },
            { "IDFilter_6B", 0x48 }, { "FilterByTime", 0x49 }, { "ReadTagConfig_6B", 0x4A }, { "ReadTagConfig_6C", 0x4B },
            { "TagOperationConfig_6C", 0x4C }, { "TagOperationQuery_6C", 0x4D }, { "FastReadTIDConfig_6C", 0x4E },
            { "FastReadTIDConfig_EpcLength", 0x4F }, { "FixedTidLengthConfig_6C", 0x50 }, { "ReadUnfixedTidConfig_6C", 0x51 },
            { "GB_SelectTag", 0x52 },

            { "RXD_ID_6B", 0x60 }, { "RXD_ID_UserData_6B", 0x61 }, { "RXD_ID_UserData_6B_2", 0x62 }, { "RXD_EPC_6C", 0x63 },
            { "RXD_TID_6C", 0x64 }, { "RXD_TID_6C_2", 0x65 }, { "RXD_EPC_TID_UserData_6C", 0x66 },
            { "RXD_EPC_TID_UserData_6C_2", 0x67 }, { "RXD_EPC_PC_6C", 0x68 }, { "RXD_EPC_TID_UserData_Reserved_6C", 0x69 },
            { "RXD_EPC_TID_UserData_GB", 0x6A }, { "Keepalive", 0x6B }, { "CustomBusinessData", 0x6C },

            { "FirmwareUpgrade_ARM9", 0x6D }, { "FirmwareUpgrading_ARM9", 0x6E },
            { "FirmwareUpgrade_800", 0x0910 }, { "FirmwareUpgrading", 0x0911 }, { "FirmwareUpgrading_E710", 0x0912 },
            { "FreqConfig_E710", 0x0913 },
        };

        /// <summary>
        /// This map is filled by the static constructor below, not by an initializer.
        /// </summary>
        public static readonly Dictionary<uint, string> msgType = new Dictionary<uint, string>();

        /// <summary>
        /// Static field initializers run before this body, so msgClass is complete when the loop
        /// reads it.
        /// </summary>
        static MessageType()
        {
            // With the present table each code appears once, so every class has its own reverse
            // entry.
            foreach (KeyValuePair<string, uint> entry in msgClass)
                msgType[entry.Value] = entry.Key;
        }
    }
}
