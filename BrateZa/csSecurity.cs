/*
 * Converts Users\filedate_old.ini under the install path between plain text and a form where each
 * character is XORed with LOCK_CODE and preceded by a fixed 50-character header. Each method
 * writes its output to TEMPFILE.$$$ through Visual Basic file number 1, then, only if it produced
 * output, deletes the original and moves the temporary file into its place. ini_Sec_Enc adds the
 * header and skips files that already start with it, while ini_Sec_Dec removes the header and acts
 * only on files that carry it. A leftover temporary file is deleted before and after each run, and
 * errors are logged rather than thrown.
 */
using Microsoft.VisualBasic;
using System;
using System.IO;

namespace BrateZa
{
    class csSecurity
    {
        /// <summary>
        /// Marker at the start of the header; whether the first six characters match it decides if
        /// a file counts as already encoded.
        /// </summary>
        private const string ID = "lgcare";
        /// <summary>
        /// XOR undoes itself, so the same step encodes and decodes: character code 65 becomes 82,
        /// and 82 becomes 65 again.
        /// </summary>
        private const int LOCK_CODE = 19;
        /// <summary>
        /// Full header size, made of ID padded with zero characters, which decoding skips before
        /// XORing the rest.
        /// </summary>
        private const int HEAD_LENGTH = 50;


        /// <summary>
        /// Unlike the encoder, the header check here is case-sensitive against ID.
        /// </summary>
        public static void ini_Sec_Dec()
        {
            if (File.Exists(csGlobal.PATH_INSTALL + @"\Users\filedate_old.ini"))
            {
                Log.WritingMessage("Decrypt", @"filedate_old.ini check start");
                String wTempIniPath;
                bool wIniDataExist = false;
                wTempIniPath = csGlobal.PATH_INSTALL + @"\Users\TEMPFILE.$$$";
                if (File.Exists(wTempIniPath))
                {
                    // Resetting attributes to Normal lets a read-only leftover file still be
                    // deleted.
                    File.SetAttributes(wTempIniPath, FileAttributes.Normal);
                    File.Delete(wTempIniPath);
                }

                try
                {
                    // Both methods use file number 1, so it must be closed on every path, which
                    // both the try and the catch do.
                    FileSystem.FileOpen(1, wTempIniPath, OpenMode.Binary, OpenAccess.Write, OpenShare.Default, -1);
                    String wOldIni = File.ReadAllText(csGlobal.PATH_INSTALL + @"\Users\filedate_old.ini");
                    // Content shorter than HEAD_LENGTH characters makes Substring throw; the catch
                    // logs it and the original file stays unchanged.
                    String wId = wOldIni.Substring(0, HEAD_LENGTH);
                    String wInitData = wOldIni.Substring(HEAD_LENGTH, wOldIni.Length - HEAD_LENGTH);

                    if (wId.Substring(0, ID.Length) == ID)
                    {
                        Log.WritingMessage("Decrypt", "filedate_old.ini start");
                        char[] wInitDatasChar = wInitData.ToCharArray();
                        for (int wIndex = 0; wIndex < wInitDatasChar.Length; wIndex++)
                        {
                            // The cast to byte keeps only the low 8 bits of the character before
                            // the XOR.
                            char wChr = (char)((byte)wInitDatasChar[wIndex] ^ LOCK_CODE);
                            FileSystem.FilePut(1, wChr);
                        }
                        // Set only after every character is written, so an exception partway
                        // leaves the flag false and the original in place.
                        wIniDataExist = true;
                        Log.WritingMessage("Decrypt", "filedate_old.ini end");
                    }
                    FileSystem.FileClose(new int[] { 1 });
                }
                catch (Exception exp)
                {
                    Log.WritingMessage("Decrypt error", exp.Message + "(filedate_old.ini)");
                    FileSystem.FileClose(new int[] { 1 });
                }

                // The move happens only after file number 1 has been closed above.
                if (wIniDataExist)
                {
                    File.SetAttributes(csGlobal.PATH_INSTALL + @"\Users\filedate_old.ini", FileAttributes.Normal);
                    File.Delete(csGlobal.PATH_INSTALL + @"\Users\filedate_old.ini");
                    File.Move(wTempIniPath, csGlobal.PATH_INSTALL + @"\Users\filedate_old.ini");
                }
                // Clears the temporary output when the header did not match or an error occurred.
                if (File.Exists(wTempIniPath))
                {
                    File.SetAttributes(wTempIniPath, FileAttributes.Normal);
                    File.Delete(wTempIniPath);
                }
                Log.WritingMessage("Decrypt", @"\filedate_old.ini end");
            }
        }

        public static void ini_Sec_Enc()
        {
            String wTempIniPath;
            bool wIniDataExist = false;
            if (File.Exists(csGlobal.PATH_INSTALL + @"\Users\filedate_old.ini"))
            {
                Log.WritingMessage("Encrypt", "filedate_old.ini check start" );
                wTempIniPath = csGlobal.PATH_INSTALL + @"\Users\TEMPFILE.$$$";
                if (File.Exists(wTempIniPath))
                {
                    File.SetAttributes(wTempIniPath, FileAttributes.Normal);
                    File.Delete(wTempIniPath);
                }
                try
                {
                    FileSystem.FileOpen(1, wTempIniPath, OpenMode.Binary, OpenAccess.Write, OpenShare.Default,-1);
                    char[] wInitDatasChar = File.ReadAllText(csGlobal.PATH_INSTALL + @"\Users\filedate_old.ini").ToCharArray();
                    // The check ignores case, and any mismatch in the first six characters means
                    // the file is not yet encoded; content shorter than six characters throws here
                    // and is caught.
                    if (wInitDatasChar[0].ToString().ToLowerInvariant()!= "l"
                    || wInitDatasChar[1].ToString().ToLowerInvariant() != "g"
                    || wInitDatasChar[2].ToString().ToLowerInvariant() != "c"
                    || wInitDatasChar[3].ToString().ToLowerInvariant() != "a"
                    || wInitDatasChar[4].ToString().ToLowerInvariant() != "r"
                    || wInitDatasChar[5].ToString().ToLowerInvariant() != "e")
                    {
                        Log.WritingMessage("Encrypt", "filedate_old.ini start");
                        wIniDataExist = true;
                        // A new char array holds only '\0', so the padding after ID is zero
                        // characters.
                        char[] wIniIdLanguage = new char[HEAD_LENGTH];
                        char[] wId = ID.ToCharArray();

                        for (int wIndex = 0; wIndex < ID.Length; wIndex++)
                        {
                            FileSystem.FilePut(1, wId[wIndex]);
                        }

                        for (int wIndex = ID.Length; wIndex < HEAD_LENGTH; wIndex++)
                        {
                            FileSystem.FilePut(1, wIniIdLanguage[wIndex]);
                        }

                        // The whole original content is XORed, including its first six characters.
                        for (int wIndex = 0; wIndex < wInitDatasChar.Length; wIndex++)
                        {
                            char wChr = (char)((byte)wInitDatasChar[wIndex] ^ LOCK_CODE);
                            FileSystem.FilePut(1, wChr);
                        }
                        Log.WritingMessage("Encrypt", "filedate_old.ini end");
                    }
                    FileSystem.FileClose(new int[] { 1 });
                    // This sits inside the try, so an exception while writing skips the
                    // replacement and the original survives.
                    if (wIniDataExist)
                    {
                        File.SetAttributes(csGlobal.PATH_INSTALL + @"\Users\filedate_old.ini", FileAttributes.Normal);
                        File.Delete(csGlobal.PATH_INSTALL + @"\Users\filedate_old.ini");
                        File.Move(wTempIniPath, csGlobal.PATH_INSTALL + @"\Users\filedate_old.ini");
                    }
                }
                catch (Exception exp)
                {
                    Log.WritingMessage("Encrypt error", exp.Message + "(filedate_old.ini)");
                    FileSystem.FileClose(new int[] { 1 });
                }

                if (File.Exists(wTempIniPath))
                {
                    File.SetAttributes(wTempIniPath, FileAttributes.Normal);
                    File.Delete(wTempIniPath);
                }
                Log.WritingMessage("Encrypt", "filedate_old.ini check end");
            }
        }
    }
}
