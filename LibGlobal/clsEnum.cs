using System;
using System.Collections.Generic;

namespace LibGlobal
{
    /// <summary>
    /// Groups the status codes, record types and logging contract shared by the update center;
    /// nested types are referenced as clsEnum.X.
    /// </summary>
    public class clsEnum //Enum을 모아놓은 class
    {
        /// <summary>
        /// 해당 SW 다운로드 상태
        /// </summary>
        [Flags]
        public enum Downloaded
        {
            /// <summary>
            /// 설치 안됨 -> 다운로드 클릭전
            /// </summary>
            NotDownloaded = 0,

            /// <summary>
            /// 설치 됨 -> 다운로드 클릭후
            /// </summary>
            Downloaded = 1,
            DOWNLOADED = Downloaded,
            NOT_DOWNLOAD = NotDownloaded
        };

        /// <summary>
        /// One driver record; HWID holds every hardware ID the driver matches, so a single entry
        /// can cover several devices.
        /// </summary>
        public struct DriverItem
        {
            public string Name;                        //드라이버 이름
            public List<string> HWID;                   //드라이버 HWID 
            public string Version;                     //드라이버 Version
        };

        /// <summary>
        /// 파일 소스 위치 종류
        /// </summary>
        [Flags]
        public enum FileSrc
        {
            /// <summary>
            /// Values are single bits so sources can be combined with bitwise OR and tested with
            /// HasFlag.
            /// </summary>
            Network            = 0x01,
            CD_DVD             = 0x02,
            DownloadPath       = 0x04,
            HDDinSetup         = 0x08,
            /// <summary>
            /// NULL sits at 0x20, skipping 0x10, so it never overlaps a combination of the four
            /// real sources.
            /// </summary>
            NULL               = 0x20,
            SOURCE = NULL,
            CD = CD_DVD,
            NETSOURCE = HDDinSetup,
            DATA = DownloadPath,
            SERVER = Network
        };

		/// <summary>
		/// 리스트 항목의 숨김 여부
		/// </summary>
		[Flags]
		public enum Hide
		{
            /// <summary>
            /// 안숨김
            /// </summary>
			NotHide = 0,

            /// <summary>
            /// 숨김
            /// </summary>
            Hide = 1,
            SHOW = NotHide,
            HIDE = Hide
        }

        /// <summary>
        /// 인터페이스 타입 정보
        /// </summary>
        public interface ILog
        {
            /// <summary>
            /// Implementations are expected to drop messages whose level is above the Level
            /// property.
            /// </summary>
            void Log(LogLevel level, string message);
            void Log(LogLevel level, Exception e);
            void Log(LogLevel level, string message, Exception e);
            /// <summary>
            /// The format overload uses string.Format rules, so braces in literal text must be
            /// doubled.
            /// </summary>
            void Log(LogLevel level, string format, params object[] args);

            /// <summary>
            /// Read-only here; callers can query the threshold but not change it through the
            /// interface.
            /// </summary>
            LogLevel Level
            {
                get;
            }
        }

		/// <summary>
		/// 설치 유형
		/// </summary>
		[Flags]
		public enum InstallType
		{
            /// <summary>
            /// 일반
            /// </summary>
            General = 0x01,

            /// <summary>
            /// 자동
            /// </summary>
            Automatic = 0x02,
            ALL = General,
            AUTO = Automatic,
            BeforeConCheck = 0x04
        }

        /// <summary>
        /// Numeric values are fixed explicitly, so existing entries keep their numbers if members
        /// are inserted.
        /// </summary>
        public enum ItemListType
        {
            /// <summary>
            /// Kept at zero, so a default-initialized variable of this type means the alarm list.
            /// </summary>
            RequiredAlarmList = 0,//필수 ALARM item 리스트
            RequiredUpdateList = 1,//필수 업데이트 item 리스트
            InstallationNecessaryList = 2,//설치 필요 item 리스트
            InstallationList = 3,//설치 완료 item 리스트
            TakeOverRequiredUpdateList = 4,//자동 인계 필수 업데이트 item 리스트
            TakeOverInstallationNecessaryList = 5,//자동 인계 설치 필요 item 리스트
            Notice = 6,
            Select = InstallationNecessaryList,
            Setup = RequiredUpdateList,
            Download = 7,
            Tray = InstallationList,
            TrayCountDown = RequiredAlarmList,
            Update = 8,
            PNP = 9,
            Required = Setup,
            All = Update
        }

        /// <summary>
        /// 로그 레벨
        /// </summary>
        public enum LogLevel
        {
            /// <summary>
            /// Order matters: a message is written when its level is less than or equal to the
            /// current level, so OFF admits only OFF and ALL admits everything.
            /// </summary>
            OFF,
            CRITICAL,
            WARNING,
            INFO,
            DEBUG,
            ALL,
            ERROR = CRITICAL,
            Error = CRITICAL,
            EXCEPTION = CRITICAL,
            WARN = WARNING,
            TRACE = ALL,
            Trace = ALL
        }

		/// <summary>
		/// Flat record of one pool entry; the comparison fields (Install_Con, Install_Str,
		/// Install_Value, Install_Check) stay strings and are interpreted by their users.
		/// </summary>
		public struct PoolData
		{
            public string SYSNAME;              //MULTI SN, EX) 0302, 03A2(FROM SSID = 179B03A2)
            public string Name;                 //SW 명
            public string Btn_Over;             //SW 마우스 오버 이미지
            public string Btn_Disable;          //SW 비활성 이미지
            public string Btn_Default;          //SW 기본 이미지
            public string DESC;                 //SW 상세 설명
            public string Type;				    //SW TYPE - DRIVER, SW, 드라이버, 소프트웨어...
            /// <summary>
            /// Typed as UPReboot, so 0 means no reboot and 1 means reboot, matching the field
            /// comment.
            /// </summary>
            public UPReboot ReBoot;				//재부팅 여부 - 0 : 안함, 1 : 함
            public string Detect;               //Carelist 제외 - YES, NO
            public string Setup_Type;           //인스톨파일 실행 방식 - 0 : INF, 1 : EXE
            public string SetupInf;             //설치파일 명
            public string Find;                 //sw find 정보
            public string Silent;               //SILENT 지원 여부  - 0 : 지원안함 , 1 : 지원
            public string Silent_Par;           //SILENT 파라미터
            public string Time_Len;				//설치 예상시간
            public string Setup_Par;            //설치 파라미터
            public string Silent_UpPar;
            public string Seq;                  //Seq
            public string FilePath;             //파일 경로
            public string Ver;                  //버전
            public string Model_Name;           //모델명
            public string SetupName;            //EXE 명
            /// <summary>
            /// The condition is a three-letter code such as EQU or GEQ, kept as text rather than an
            /// enum.
            /// </summary>
            public string Install_Con;          //조건 - EQU, GRA, GEQ, LES, LEQ, NEQ, TRU, FAL
            public string Install_Str;          //기준
            /// <summary>
            /// List values are separated by ';' in one string.
            /// </summary>
            public string Install_Value;        //값  EXA, LIS(; 로 구분)
            public string Install_Check;        //AND,OR
            /// <summary>
            /// A reference type inside a struct; copies of the struct share the same list until it
            /// is replaced.
            /// </summary>
            public List<string> HwIdList;
        };

        /// <summary>
        /// pool type
        /// </summary>
        public enum PoolType
        {
            DriverPool = 0,//driver pool
            SoftwarePool = 1,//apps pool
            UpdatePool = 2,//update pool
            NoticePool = 3,//notice pool
            DRIVER = DriverPool,
            Driver = DriverPool,
            HardWare = DriverPool,
            SOFTWARE = SoftwarePool,
            Soft = SoftwarePool,
            UPDATE = UpdatePool,
            Windows = UpdatePool,
            NOTICE = NoticePool,
            Notice = NoticePool,
            Manual = 4,
            None = 5
        }

        /// <summary>
        /// SW 다운로드 후 설치여부 판단. Download 된 상태이고, HDD 상에 설치파일이 남아 있는경우
        /// </summary>
        [Flags]
        public enum RunSetup
        {
            /// <summary>
            /// 미 설치 상태
            /// </summary>
            NotRun = 0,

            /// <summary>
            /// 1 일 경우 설치 상태
            /// </summary>
            Runed = 1,
            NONE = NotRun,
            RUN = Runed
        };

        /// <summary>
        /// Mirrors the SWLIST_TABLE columns one to one, all kept as strings.
        /// </summary>
        public struct SWListItem                 //SWLIST_TABLE 구조체
        {
            public string TYPE;
            public string OS;
            public string LANG;
            public string MODEL;
            public string COMTYPE;
            public string NAME;
            public string SSID;
            public string MODEL_NAME;
            public string SUBSYSNO;
            public string BEFORE_CON;
            public string BEFORE_STR;
            public string BEFORE_VALUE;
        }
		
		/// <summary>
		/// Constants that name the pool kinds as text; they pair with PoolType in the same order.
		/// </summary>
		public struct SWListType
		{
			public const string DRVLIST = "DRVLIST";
			public const string SWLIST = "SWLIST";
            public const string UPDATE = "UPDATE";
            public const string NOTICE = "NOTICE";
        }

        /// <summary>
        /// SW 설치상태 여부
        /// </summary>
        [Flags]
        public enum Setup
        {
            /// <summary>
            /// 미 설치
            /// </summary>
            NotInstalled = 0,       

            /// <summary>
            /// 낮은 버전 (구버전 설치됨)
            /// </summary>
            LowVersion = 1,

            /// <summary>
            /// 같은 버전 설치됨
            /// </summary>
            SameVersion = 2,

            /// <summary>
            /// 높은 버전 (신버전 설치됨)
            /// </summary>
            HighVersion = 3,
            INSTALL_STARTED = 4,
            NOTHING = NotInstalled,
            NOT_INSTALL = NotInstalled,
            NOT_SETUP = NotInstalled,
            CHECKING = NotInstalled,
            New = NotInstalled,
            UPGRADE_PASS = LowVersion,
            UPDATED = LowVersion,
            VERSION_CHECKED = LowVersion,
            Ignore = LowVersion,
            PASS = SameVersion,
            ALREADY_INSTALL = SameVersion,
            ALREADY_NOWVERSION = SameVersion,
            INSTALLED = SameVersion,
            Pass = SameVersion,
            DOWNGRADE = HighVersion,
            Done = HighVersion
        };

        /// <summary>
        /// 체크 유무 AND OR 연산 방식 결정
        /// </summary>
        [Flags]
        public enum SetupSelect
        {
            /// <summary>
            /// 미 선택
            /// </summary>
            NotSelect = 0,

            /// <summary>
            /// 선택
            /// </summary>
            Select = 1,
            NOT_SELECT = NotSelect,
            SELECT_CHECK = Select
        }

		/// <summary>
		/// Desktop is 0, so as a flag it cannot be tested with HasFlag; compare with == instead.
		/// </summary>
		[Flags]
		public enum UPCcomType
		{
			/// <summary>
			/// 데스크톱
			/// </summary>
			Desktop = 0,

			/// <summary>
			/// 노트북
			/// </summary>
			Notebook = 1,

            /// <summary>
            /// Tablet
            /// </summary>
            Tablet = 2
        }

		/// <summary>
		/// UserLanguage is 0, the default of an uninitialized field.
		/// </summary>
		[Flags]
		public enum UPDevlang
		{
            UserLanguage = 0,
            SystemLanguage = 1,
            DATA = UserLanguage,
            WSETUP = SystemLanguage
        }

		/// <summary>
		/// The values are sequential rather than bit values, so combining them with OR does not
		/// give distinct flags.
		/// </summary>
		[Flags]
		public enum UPPatch
		{
			/// <summary>
			/// 높은 버전 -> 낮은 버전 -> Full Update
			/// </summary>
			HighVersionFullUpdate = 0,
		
			/// <summary>
			/// Version 을 같은 경우 Full Update
			/// </summary>
			SameVersionFullUpdate = 1,

			/// <summary>
			/// Version 을 같은 경우 Patch Update
			/// </summary>
			SameVersionPatchUpdate = 2,
			DATA = HighVersionFullUpdate
		}

        /// <summary>
        /// Priorities are powers of two apart from General = 0, so Recommended, Critical and
        /// Automatic can be combined.
        /// </summary>
        [Flags]
        public enum UPPriority
        {
            General = 0,
            Recommended = 2,
            Critical = 4,
            Automatic = 8,
            A = Critical,
            B = Recommended,
            M = Automatic,
            AutoSetup = Automatic,
            BasicSetup = General,
            Optional = Critical,
            Recommend = Recommended,
            Suggend = General
        }

        /// <summary>
        /// A zero default means a new record does not request a reboot.
        /// </summary>
        [Flags]
		public enum UPReboot
		{
			/// <summary>
			/// 재부팅 안함
			/// </summary>
			NotReboot = 0,

			/// <summary>
			/// 재부팅
			/// </summary>
			Reboot = 1,
            ON = Reboot,
            INCLUDEREBOOT_EX = Reboot
        }

		/// <summary>
		/// INF is 0, so a default-initialized item counts as an INF setup.
		/// </summary>
		[Flags]
		public enum UPSetuptype
		{
            INF = 0,
            EXE = 1
        }

        /// <summary>
        /// Default of 0 means silent installation is off unless set.
        /// </summary>
        [Flags]
		public enum UPSilent
		{
            NotSilent = 0,
            Silent = 1
        }

        /// <summary>
        /// 업데이트 항목 유형
        /// </summary>
        [Flags]
        public enum UPType
        {
            /// <summary>
            /// 드라이버
            /// </summary>
            Driver = 0x01,

            /// <summary>
            /// Software
            /// </summary>
            Software = 0x02,

            /// <summary>
            /// 윈도우 패치
            /// </summary>
            WindowsPath = 0x04,

            /// <summary>
            /// 공지
            /// </summary>
            Notice = 0x08,
            DRIVER = Driver,
            SOFTWARE = Software,
            Soft = Software,
            PATCH = WindowsPath,
            Hotfix = WindowsPath,
            Firmware = WindowsPath,
            Application = Notice,
            明示的ドライバ = Driver,
            暗黙的ドライバ = Software,
            OSパッチ = WindowsPath,
            アップデートアドバイス = Notice
        }

        /// <summary>
        /// Stored as a ListViewItem Tag; being a struct, edits to a retrieved copy must be written
        /// back to the Tag to take effect.
        /// </summary>
        public struct UpListItem                //ListViewItem Tag 구조체
        {
            public string id;
            public SetupSelect setupselect;       //업데이트 선택 체크박스 여부
            /// <summary>
            /// The field comment's false/true map to NotDownloaded = 0 and Downloaded = 1.
            /// </summary>
            public Downloaded download;              //다운로드 여부 (-> false: 다운로드 필요, true : 다운로드 완료)
            /// <summary>
            /// The field comment's false/true map to NotRun = 0 and Runed = 1.
            /// </summary>
            public RunSetup runsetup;                 //HDD 설치파일 유무 (false: 없음, true : 설치파일 남아있음, 재설치 필요)
            public Setup setup;                //설치 여부 
		    public Hide hide;
		    public string seq;
		    public string setupsrc;                      //설치파일 실행 경로 (로컬 or 서버)
		    public FileSrc filesrc;
		    /// <summary>
		    /// Holds the over, disable and default image names for the item's list entry.
		    /// </summary>
		    public UserListPool Pool;
		    public UserUpDate User_UpDate;
		}
		
		// 업데이트 날짜
		public enum UpdateDay
		{
			/// <summary>
			/// Everyday is 0, and Monday through Sunday are numbered 1 to 7, unlike DayOfWeek where
			/// Sunday is 0.
			/// </summary>
			Everyday = 0,												// 매일
			Monday = 1,													// 월요일
			Tuesday = 2,
			Wednesday = 3,
			Thursday = 4,
			Friday = 5,
			Saturday = 6,
			Sunday = 7													// 일요일
		}

		/// <summary>
		/// Image names for the three button states of a list entry.
		/// </summary>
		public struct UserListPool 
		{
			public string over;
			public string disable;
			public string defaultImage;
		}

        /// <summary>
        /// 사용자 업데이트 정보
        /// </summary>
		public struct UserUpDate
        {
			/// <summary>
			/// Mostly raw strings as received; only type, priority, setup type, silent, reboot,
			/// patch and language mode are parsed into enums.
			/// </summary>
			public string up_sn;
			public string up_date;
			public string up_listid;
			public string up_model;
			public string up_model_sysid;
			public string up_modelver;
			public UPType up_type;
			public string up_typemodel;
			public string up_typedesc;
			public string up_class;
			public string up_typever;
			public string up_typever_field;
			public string up_typevds;
			public UPPriority up_priority;
			public string up_condition;
			public string up_lang;
			public string up_comtype;
            public UPSetuptype up_setuptype;
			public string up_setupinf;
            public UPSilent up_silent;
			public string up_silent_par;
			public string up_silent_uppar;
			public string up_exename;
			public string up_filename;
			public string up_filepath;
			public string up_filesize;
			public string up_reasontitle;
			public string up_reasondesc;
			public string up_reasondesc_up;
            public UPReboot up_reboot;
			public string up_before_con;
			public string up_before_str;
			public string up_before_value;
			public string up_install_con;
			public string up_install_str;
			public string up_install_value;
			public string up_install_check;
			public string up_uninstall_con;
			public string up_uninstall_str;
			public string up_excep;
			public string up_os;
            public UPPatch up_patch;
            public UPDevlang up_devlang;
            public string up_par;
			public string time_len;
			public string up_realHwid;
			public string up_model_name;
		}
    } // End class clsEnum
} // End namespace LibGlobal
