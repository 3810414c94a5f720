/*
 * Holds process-wide settings as static fields behind plain get/set properties, so any class reads
 * what another has set: paths, language, model, server state and the log path used by Log. Every
 * string starts empty and isDownComplete starts true until a caller assigns them. It also scales
 * UI sizes from a 1440x900 design frame to the current display. DisplayWidth and DisplayHeight
 * have to be set first. GetWidth and GetHeight fit the largest 1440:900 frame into the display,
 * and the GetProper methods multiply design values by the resulting ratio.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Drawing;
using System.Windows.Media.Media3D;
using System.Windows.Media.Animation;
using System.Windows.Shell;

namespace BrateZa
{
    public class csInfo
    {
        static string os = string.Empty;
        static string userLang = string.Empty;
        static string sysLang = string.Empty;
        static string model = string.Empty;
        static string sysModel = string.Empty;
        static string comType = string.Empty;
        static string userLangString = string.Empty;
        static string fontName = "";
        static string appPath = string.Empty;
        static int width = 0, height = 0;
        static string system64Dir = string.Empty;
        static string systemDir = string.Empty;
        static string windowDir = string.Empty;
        static string programFilesDir = string.Empty;
        static string settingPath = string.Empty;
        static string instPath = string.Empty;
        static string serverName = string.Empty;
        static string serverSite = string.Empty;
        static bool connectServer = false;
        static string updateVersion = string.Empty;
        static string logPath = string.Empty;
        static string sCMD = string.Empty;

        /// <summary>
        /// Fixed RGB palette exposed as public static fields; they are not readonly, so any caller
        /// can reassign them for the whole process.
        /// </summary>
        public static System.Drawing.Color COLOR1 = System.Drawing.Color.FromArgb(255, 255, 255);
        public static System.Drawing.Color COLOR2 = System.Drawing.Color.FromArgb(0, 0, 0);
        public static System.Drawing.Color COLOR3 = System.Drawing.Color.FromArgb(0, 34, 82);
        public static System.Drawing.Color COLOR4 = System.Drawing.Color.FromArgb(2, 51, 109);
        public static System.Drawing.Color COLOR5 = System.Drawing.Color.FromArgb(90, 119, 137);
        public static System.Drawing.Color COLOR6 = System.Drawing.Color.FromArgb(1, 98, 172);
        public static System.Drawing.Color COLOR7 = System.Drawing.Color.FromArgb(0, 67, 139);
        public static System.Drawing.Color COLOR8 = System.Drawing.Color.FromArgb(36, 62, 136);
        public static System.Drawing.Color COLOR9 = System.Drawing.Color.FromArgb(17, 52, 68);
        public static System.Drawing.Color COLOR10 = System.Drawing.Color.FromArgb(69, 69, 69);
        public static System.Drawing.Color COLOR11 = System.Drawing.Color.FromArgb(0, 34, 82);
        public static System.Drawing.Color COLOR12 = System.Drawing.Color.FromArgb(45, 45, 45);
        public static System.Drawing.Color COLOR13 = System.Drawing.Color.FromArgb(0, 74, 68);

        //ui coordinate
        static int baseWidth = 1440, baseHeight = 900;

        //Basis Frame Width > Current Frame Width
        //If Length is long, Height Basis / Height * value
        //if Length is Short, Width Basis / Width * value
        public static int GetWidth()
        {
            // Width of the largest 1440:900 frame that fits the display. For 1920x1080,
            // 1920*900/1440 gives 1200, taller than 1080, so the width becomes 1080*1440/900 =
            // 1728. For 1280x1024 the derived 800 fits, so 1280 is returned.
            float calHeight = (float)width * baseHeight / baseWidth;
            float calWidth = 0;

            if (calHeight > height)
                calWidth = (float)height * baseWidth / baseHeight;
            else
                calWidth = width;

            return (int)(calWidth);
        }

        public static int GetHeight()
        {
            // Same fit as GetWidth but for the height: 1920x1080 gives 1200, clamped to 1080, and
            // 1280x1024 gives 800. Both methods return 0 while the display size is still 0.
            float calHeight = (float)width * baseHeight / baseWidth;

            if (calHeight > height)
                calHeight = height;

            return (int)(calHeight);
        }

        public static int GetProperWidth(int value)
        {
            int retValue = 0;

            // Scales a design-frame width by the fitted width over 1440. On 1920x1080 the ratio is
            // 1728/1440 = 1.2, so 100 becomes 120; the cast truncates toward zero.
            float calRatio = (float)GetWidth() / baseWidth;

            retValue = (int)(value * calRatio);

            return (retValue);
        }

        public static int GetProperHeight(int value)
        {
            int retValue = 0;

            // Height counterpart of GetProperWidth: on 1920x1080 the ratio is 1080/900 = 1.2, so
            // 100 becomes 120.
            float calRatio = (float)GetHeight() / baseHeight;

            retValue = (int)(value * calRatio);

            return (retValue);
        }

        private static int GetCommonDivisor(int val1, int val2)
        {
            // Euclid's algorithm on absolute values, with the larger value first. For 1440 and 900
            // the remainders go 540, 360, 180, 0, giving 180. If either input is 0 the result is
            // 0, not the other value.
            long larger = Math.Abs(val1);
            long smaller = Math.Abs(val2);

            if (larger < smaller)
            {
                larger = Math.Abs(val2);
                smaller = Math.Abs(val1);
            }

            if (smaller == 0)
            {
                return (0);
            }
            else
            {
                long remainder = larger % smaller;

                while (remainder != 0)
                {
                    larger = smaller;
                    smaller = remainder;

                    remainder = larger % smaller;
                }

                return ((int)(smaller));
            }
        }

        /// <summary>
        /// Starts true; isDownComplete is the only member that reads or writes it.
        /// </summary>
        static bool bDownComplete = true;
        public static int DisplayWidth
        {
            get
            {
                return (width);
            }

            set
            {
                // Stored as given; the scaling methods read it on every call, so a change affects
                // later results only.
                width = value;
            }
        }

        public static int DisplayHeight
        {
            get
            {
                return (height);
            }

            set
            {
                height = value;
            }
        }

        public static string AppPath
        {

            get
            {
                return (appPath);
            }

            set
            {
                appPath = value;
            }
        }

        public static int GetProperPixel(float pixel)
        {
            int retValue = 0;

            // Uses the smaller of the two axis ratios so the scaled size fits both ways. On
            // 1920x1080 the ratios are 1.33 and 1.2, so 10 becomes 12. It reads the raw display
            // size rather than the fitted frame, but the smaller ratio equals the fitted frame's
            // ratio.
            float calRatio_Width = (float)width / baseWidth;
            float calRatio_Height = (float)height / baseHeight;

            if (calRatio_Width > calRatio_Height)
                retValue = (int)(pixel * calRatio_Height);
            else
                retValue = (int)(pixel * calRatio_Width);

            return (retValue);
        }

        public static int BaseWidth
        {
            get
            {
                return (baseWidth);
            }
        }

        public static int BaseHeight
        {
            get
            {
                return (baseHeight);
            }
        }

        public static string OS
        {
            get
            {
                return (os);
            }

            set
            {
                os = value;
            }
        }

        public static string UserLang
        {
            get
            {
                return (userLang);
            }
            set
            {
                userLang = value;
            }
        }

        public static string SysLang
        {
            get
            {
                return (sysLang);
            }
            set
            {
                sysLang = value;
            }
        }

        public static string Model
        {
            get
            {
                return (model);
            }
            set
            {
                model = value;
            }
        }

        public static string SysModel
        {
            get
            {
                return (sysModel);
            }
            set
            {
                sysModel = value;
            }
        }

        public static string ComType
        {
            get
            {
                return (comType);
            }
            set
            {
                comType = value;
            }
        }

        public static string SystemDir
        {
            get
            {
                return (systemDir);
            }
            set
            {
                systemDir = value;
            }
        }

        public static string System64Dir
        {
            get
            {
                return (system64Dir);
            }
            set
            {
                system64Dir = value;
            }
        }

        public static string WindowDir
        {
            get
            {
                return (windowDir);
            }
            set
            {
                windowDir = value;
            }
        }

        public static string ProgramFilesDir
        {
            get
            {
                return (programFilesDir);
            }
            set
            {
                programFilesDir = value;
            }
        }

        public static string SettingPath
        {
            get
            {
                return (settingPath);
            }
            set
            {
                settingPath = value;
            }
        }

        public static string InstPath
        {
            get
            {
                return (instPath);
            }
            set
            {
                instPath = value;
            }
        }

        public static string ServerName
        {
            get
            {
                return (serverName);
            }
            set
            {
                serverName = value;
            }
        }

        public static string ServerSite
        {
            get
            {
                return (serverSite);
            }
            set
            {
                serverSite = value;
            }
        }

        /// <summary>
        /// Set by csNetwork.CHKSiteConnect after its HEAD check; left unchanged when that method
        /// finds no network.
        /// </summary>
        public static bool ConnectServer
        {
            get
            {
                return (connectServer);
            }
            set
            {
                connectServer = value;
            }
        }

        public static string UpdateVersion
        {
            get
            {
                return (updateVersion);
            }
            set
            {
                updateVersion = value;
            }
        }

        /// <summary>
        /// Read by Log on every call; while it is empty, WritingMessage finds no file and writes
        /// nothing.
        /// </summary>
        public static string LogPath
        {
            get
            {
                return (logPath);
            }
            set
            {
                logPath = value;
            }
        }

        public static string CMD
        {
            get
            {
                return (sCMD);
            }
            set
            {
                sCMD = value;
            }
        }

        public static bool isDownComplete
        {
            get
            {
                return (bDownComplete);
            }
            set
            {
                bDownComplete = value;
            }
        }
    }
}
