/*
 * XML-serialized settings for the serial unit, with root element SystemSettings and elements
 * ComPort, BodeRate, Parity, BitLength and StopBit. Each property setter replaces a null or empty
 * value with that field's default. Both constructors build dictionaries from the setting strings
 * to numeric or enum values and fill the COM port list from the system. If that query fails, the
 * list holds one placeholder entry instead. The loader deserializes one instance and copies it
 * through the copy constructor. GetPortConfigData then converts the strings into an SciPortConfig,
 * leaving any field whose string is not a known key at its SciPortConfig default.
 */
using BASE.UNUIT;
using System;
using System.Collections.Generic;
using MELDARIA.SDS.PortController.SciPort;
using System.Xml.Serialization;

namespace BASE.UNUIT
{
    /// <summary>
    /// class UnitRs232cConfigData
    /// 設定ファイル情報を表すクラス
    /// </summary>
    [Serializable()]
    [XmlRoot("SystemSettings")]
    public class UnitRs232cConfigData : UnitConfigData
    {
        /// <summary>
        /// These strings serve both as dictionary keys and as the values expected in the file. A
        /// BodeRate of "57600" is not a key, so GetPortConfigData leaves the rate unset, and the
        /// panel selects its first listed rate instead.
        /// </summary>
        internal static readonly string c_strBodeRate_4800 = "4800";
        internal static readonly string c_strBodeRate_9600 = "9600";
        internal static readonly string c_strBodeRate_19200 = "19200";
        internal static readonly string c_strBodeRate_38400 = "38400";
        internal static readonly string c_strBodeRate_115200 = "115200";

        /// <summary>
        /// CreateDictionary maps each parity name to a SciPortConfig.PARITY value. Matching is
        /// exact, so "even" in lower case is not found.
        /// </summary>
        internal static readonly string c_strParity_None = "None";
        internal static readonly string c_strParity_Odd = "Odd";
        internal static readonly string c_strParity_Even = "Even";
        internal static readonly string c_strParity_Mark = "Mark";
        internal static readonly string c_strParity_Space = "Space";

        internal static readonly string c_strBitLength_8 = "8";
        internal static readonly string c_strBitLength_7 = "7";

        /// <summary>
        /// CreateDictionary maps each stop-bit name to a SciPortConfig.STOPBITS value. Any other
        /// text leaves StopBit at its default in GetPortConfigData.
        /// </summary>
        internal static readonly string c_strStopBit_None = "None";
        internal static readonly string c_strStopBit_One = "One";
        internal static readonly string c_strStopBit_Two = "Two";
        internal static readonly string c_strStopBit_OnePointFive = "OnePointFive";

        /// <summary>
        /// Index 0 selects the first system port, or the placeholder when the system query failed.
        /// </summary>
        internal static readonly int c_nDefaultComPortIndex = 0;
        /// <summary>
        /// This placeholder is used when no port list is available and also when ComPort is empty.
        /// Since PortName is copied without checking, it can end up as PortName.
        /// </summary>
        internal static readonly string c_strDefaultComPort = "ポートなし";
        internal static readonly string c_strDefaultBodeRate = c_strBodeRate_19200;
        internal static readonly string c_strDefaultParity = c_strParity_Even;
        internal static readonly string c_strDefaultBitLength = c_strBitLength_8;
        internal static readonly string c_strDefaultStopBit = c_strStopBit_One;


        /// <summary>
        /// ボウレート名と、ボウレート変換辞書
        /// </summary>
        protected Dictionary<string, int> _dicBodeRate;

        /// <summary>
        /// パリティ名と、パリティ変換辞書
        /// </summary>
        protected Dictionary<string, SciPortConfig.PARITY> _dicParity;

        /// <summary>
        /// ビット長と、ビット長変換辞書
        /// </summary>
        protected Dictionary<string, int> _dicBitLength;

        /// <summary>
        /// ストップビット名と、ストップビット変換辞書
        /// </summary>
        protected Dictionary<string, SciPortConfig.STOPBITS> _dicStopBit;


        /// <summary>
        /// 設定情報ファイルに登録されたCOMポートの一覧情報
        /// </summary>
        protected List<string> _listComPort;

        /// <summary>
        /// 設定情報ファイルから読み込んだCOMポート名
        /// </summary>
        protected string _strComPort;

        /// <summary>
        /// ボウレート
        /// </summary>
        protected string _strBodeRate;
        /// <summary>
        /// パリティ
        /// </summary>
        protected string _strParity;
        /// <summary>
        /// ビット長
        /// </summary>
        protected string _strBitLength;
        /// <summary>
        /// ストップビット
        /// </summary>
        protected string _strStopBit;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public UnitRs232cConfigData()
        {
            // 固有情報の
            CreateDictionary();
            // The port list must be filled before index 0 is read here. The defaults pass through
            // the property setters, so they follow the same rules as file values.
            InitializeComPortList();
            strComPort = _listComPort[c_nDefaultComPortIndex];
            strBodeRate = c_strDefaultBodeRate;
            strParity = c_strDefaultParity;
            strBitLength = c_strDefaultBitLength;
            strStopBit = c_strDefaultStopBit;
        }

        /// <summary>
        /// コピーコンストラクター
        /// デシリアライズしたデータから生成するコンストラクター
        /// UnitConfigData と UnitRs232cConfigData は、連続するコンテナではないので、個別にコピーすること
        /// </summary>
        public UnitRs232cConfigData(UnitRs232cConfigData dataDeserialized) : base(dataDeserialized)
        {
            // 固有情報の
            CreateDictionary();
            // XmlSerializer builds the deserialized object with the parameterless constructor, so
            // elements missing from the file already hold defaults there. The copy passes them
            // through the setters again.
            InitializeComPortList();
            try
            {
                strComPort = dataDeserialized.strComPort;
                strBodeRate = dataDeserialized.strBodeRate;
                strParity = dataDeserialized.strParity;
                strBitLength = dataDeserialized.strBitLength;
                strStopBit = dataDeserialized.strStopBit;
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// プロパティ strComPort
        /// </summary>
        [XmlElement("ComPort")]
        public string strComPort
        {
            get
            {
                // The setter never stores null or empty, and both constructors assign this
                // property, so the default branch acts only as a guard.
                if (_strComPort != string.Empty)
                {
                    return _strComPort;
                }

                return c_strDefaultComPort;
            }
            set
            {
                // Empty or missing values become the default rather than an empty string. Any
                // other text is stored unchecked and is only checked by the dictionary lookups in
                // GetPortConfigData.
                if (string.IsNullOrEmpty(value) == false)
                {
                    _strComPort = value;
                }
                else
                {
                    _strComPort = c_strDefaultComPort;
                }
            }
        }

        /// <summary>
        /// プロパティ strBodeRate
        /// </summary>
        [XmlElement("BodeRate")]
        public string strBodeRate
        {
            get
            {
                if (_strBodeRate != string.Empty)
                {
                    return _strBodeRate;
                }

                return c_strDefaultBodeRate;
            }
            set
            {
                // Same rule as strComPort: an empty BodeRate element yields "19200".
                if (string.IsNullOrEmpty(value) == false)
                {
                    _strBodeRate = value;
                }
                else
                {
                    _strBodeRate = c_strDefaultBodeRate;
                }
            }
        }

        /// <summary>
        /// プロパティ strParity
        /// </summary>
        [XmlElement("Parity")]
        public string strParity
        {
            get
            {
                if (_strParity != string.Empty)
                {
                    return _strParity;
                }

                return c_strDefaultParity;
            }
            set
            {
                // An empty Parity element yields "Even".
                if (string.IsNullOrEmpty(value) == false)
                {
                    _strParity = value;
                }
                else
                {
                    _strParity = c_strDefaultParity;
                }
            }
        }

        /// <summary>
        /// プロパティ strBitLength
        /// </summary>
        [XmlElement("BitLength")]
        public string strBitLength
        {
            get
            {
                if (_strBitLength != string.Empty)
                {
                    return _strBitLength;
                }

                return c_strDefaultBitLength;
            }
            set
            {
                // An empty BitLength element yields "8".
                if (string.IsNullOrEmpty(value) == false)
                {
                    _strBitLength = value;
                }
                else
                {
                    _strBitLength = c_strDefaultBitLength;
                }
            }
        }

        /// <summary>
        /// プロパティ strStopBit
        /// </summary>
        [XmlElement("StopBit")]
        public string strStopBit
        {
            get
            {
                if (_strStopBit != string.Empty)
                {
                    return _strStopBit;
                }

                return c_strDefaultStopBit;
            }
            set
            {
                // An empty StopBit element yields "One".
                if (string.IsNullOrEmpty(value) == false)
                {
                    _strStopBit = value;
                }
                else
                {
                    _strStopBit = c_strDefaultStopBit;
                }
            }
        }

        /// <summary>
        /// CreateDictionary
        /// 周辺辞書の生成
        /// </summary>
        /// <returns>常にtrue</returns>
        protected bool CreateDictionary()
        {
            // 対応するボウレートを登録する
            _dicBodeRate = new Dictionary<string, int>
            {
                { c_strBodeRate_4800, 4800 },
                { c_strBodeRate_9600, 9600 },
                { c_strBodeRate_19200, 19200 },
                { c_strBodeRate_38400, 38400 },
                { c_strBodeRate_115200, 115200 }
            };

            // 対応するパリティを登録する
            _dicParity = new Dictionary<string, SciPortConfig.PARITY>
            {
                { c_strParity_None, SciPortConfig.PARITY.None },
                { c_strParity_Odd, SciPortConfig.PARITY.Odd },
                { c_strParity_Even, SciPortConfig.PARITY.Even },
                { c_strParity_Mark, SciPortConfig.PARITY.Mark },
                { c_strParity_Space, SciPortConfig.PARITY.Space }
            };

            // 対応するビット長を登録する
            _dicBitLength = new Dictionary<string, int>
            {
                { c_strBitLength_8, 8 },
                { c_strBitLength_7, 7 }
            };

            // 対応するストップビットを登録する
            _dicStopBit = new Dictionary<string, SciPortConfig.STOPBITS>
            {
                { c_strStopBit_None, SciPortConfig.STOPBITS.None },
                { c_strStopBit_One, SciPortConfig.STOPBITS.One },
                { c_strStopBit_Two, SciPortConfig.STOPBITS.Two },
                { c_strStopBit_OnePointFive, SciPortConfig.STOPBITS.OnePointFive }
            };

            // Each call replaces all four dictionaries with new instances, so calling it again is
            // harmless.
            return true;
        }


        /// <summary>
        /// InitializeComPortList
        /// </summary>
        /// <returns>返却値 true=成功、false=失敗（リストの取得結果）</returns>
        protected bool InitializeComPortList()
        {
            bool ret = false;
            try
            {
                // システムに登録されたポートの一覧を作る
                _listComPort = new List<string>();
                // 見つからなかった場合は、表示に使用する文字列を登録しておく
                if (SciPortDriver.GetSystemPortList(_listComPort) == false)
                {
                    // If the system query fails, anything it partly added is cleared and only the
                    // placeholder remains, so the panel still offers one choice.
                    _listComPort.Clear();
                    _listComPort.Add(c_strDefaultComPort);
                }
            }
            catch (Exception )
            {
                ret = false;
            }
            return ret;
        }
        /// <summary>
        /// GetComPortList
        /// </summary>
        /// <returns>COMポートの一覧</returns>
        public List<string> GetComPortList()
        {
            // Returns the internal list itself, not a copy. PanelStatus copies its items rather
            // than keeping this reference.
            return _listComPort;
        }

        /// <summary>
        /// GetBodeRateList
        /// </summary>
        /// <returns>ボウレートの一覧</returns>
        public List<string> GetBodeRateList()
        {
            // A new list is built from the baud-rate dictionary keys on every call, so callers can
            // change it freely.
            List<string> list = new List<string>();
            foreach (string value in _dicBodeRate.Keys)
            {
                list.Add(value);
            }
            return list;
        }


        /// <summary>
        /// GetPortConfigData
        /// </summary>
        /// <returns>生成した通信設定ファイル</returns>
        public SciPortConfig GetPortConfigData()
        {
            // Starts from SciPortConfig defaults. PortTitle and PortName are copied as they are,
            // and each other field is set only when its string is a dictionary key. For example,
            // Parity "Even" gives PARITY.Even, while "even" leaves the default because the keys
            // compare case-sensitively.
            SciPortConfig portConfig = new SciPortConfig();
            try
            {
                portConfig.PortTitle = _strToolTitle;
                portConfig.PortName = _strComPort;
                if (_dicBodeRate.ContainsKey(_strBodeRate))
                {
                    portConfig.BodeRate = _dicBodeRate[_strBodeRate];
                }
                if (_dicParity.ContainsKey(_strParity))
                {
                    portConfig.Parity = _dicParity[_strParity];
                }
                if (_dicBitLength.ContainsKey(_strBitLength))
                {
                    portConfig.BitLength = _dicBitLength[_strBitLength];
                }
                if (_dicBitLength.ContainsKey(_strBitLength))
                {
                    portConfig.BitLength = _dicBitLength[_strBitLength];
                }
                if (_dicStopBit.ContainsKey(_strStopBit))
                {
                    portConfig.StopBit = _dicStopBit[_strStopBit];
                }
            }
            catch (Exception )
            {
                portConfig = null;
            }
            return portConfig;
        }
    }
}
