/*
 * Encrypts and decrypts files and strings with the platform's default symmetric algorithm, using a
 * key built from a text string and one fixed IV shared by every method. Each public method creates
 * the algorithm, turns the string key into a legal-size byte key through GetLegalKey, and then
 * moves data through a CryptoStream. Output from EncryptFile or EncryptString can only be read
 * back by DecryptFile, DecryptStream or DecryptString with the same key string, because all of
 * them derive the key and IV the same way.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

namespace LibCommonFnc
{
    /// <summary>
    /// 暗号化に関するクラス
    /// </summary>
    public class clsEncrypt
    {
        /// <summary>
        /// IV
        /// </summary>
        private static byte[] IV = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 16, 17, 18, 19, 20, 21, 22 };

        /// <summary>
        /// 有効なサイズのキーを取得します。
        /// </summary>
        private byte[] GetLegalKey(SymmetricAlgorithm SAlgorithm, string strKey)
        {
            // The key is grown by SkipSize from MinSize until it holds every character, then
            // padded with spaces. For example, if MinSize were 128 and SkipSize 64, "abc" (24
            // bits) pads to 16 characters, and a 20-character key (160 bits) steps up to 192 bits
            // and pads to 24 characters.
            try
            {
                string strTemp;
                if (SAlgorithm.LegalKeySizes.Length > 0)
                {
                    int intKeySize = SAlgorithm.LegalKeySizes[0].MinSize;       //キーのサイズ

                    // key sizes are in bits
                    while (strKey.Length * 8 > intKeySize)
                    {
                        intKeySize += SAlgorithm.LegalKeySizes[0].SkipSize;
                    }
                    strTemp = strKey.PadRight(intKeySize / 8, ' ');
                }
                else
                    strTemp = strKey;

                // ASCII gives one byte per character, so the byte count matches the padded length.
                return Encoding.ASCII.GetBytes(strTemp);

            }
            catch (System.Exception)
            {
                // Any failure returns null to the caller instead of throwing.
                return null;
            }
        }
        
        /// <summary>
        /// 指定したファイルを指定したキーで暗号化し保存します。
        /// </summary>
        /// <param name="strKey">キー</param>
        /// <param name="strSourceFileName">暗号化するファイル名</param>
        /// <param name="strDestFileName">暗号化されたファイル名</param>
        public void EncryptFile(string strKey, string strSourceFileName, string strDestFileName)
        {
            bool blnTempFile = false; //仮のファイルを生成したか？

            SymmetricAlgorithm SAlgorithm = SymmetricAlgorithm.Create();     //対象
            byte[] bytKey = GetLegalKey(SAlgorithm, strKey);                 //キー
            //ファイル名が等しい場合は一時ファイルを生成する
            if (strDestFileName.ToUpper() == strSourceFileName.ToUpper())
            {
                blnTempFile = true;
                strDestFileName = System.IO.Path.GetDirectoryName(strDestFileName) + @"\Temp.enc";
            }

            ICryptoTransform ct = SAlgorithm.CreateEncryptor(bytKey , IV);
            System.IO.FileStream ofs = System.IO.File.Create(strDestFileName);
            CryptoStream cs = new CryptoStream(ofs, ct, CryptoStreamMode.Write);

            // The whole source is read into memory before it is encrypted.
            byte[] bytBuffer = System.IO.File.ReadAllBytes(strSourceFileName);
            cs.Write(bytBuffer, 0, bytBuffer.Length);

            // Thirty encoded newlines are appended after the content, and decrypting gives them
            // back as part of the plain text.
            for (int i = 0; i < 30; i++)
            {
                byte[] tmp= Encoding.UTF8.GetBytes(Environment.NewLine);
                cs.Write(tmp, 0, tmp.Length);
            }
            // This writes the final padded block; the closed file would lack it if this call were
            // left out.
            cs.FlushFinalBlock();
            ofs.Close();

            //一時ファイルの場合は属性を変更して削除し、リネームする
            if (blnTempFile == true)
            {
                // Attributes are reset first so that a read-only source can be deleted before the
                // temporary file takes its name.
                System.IO.File.SetAttributes(strSourceFileName, FileAttributes.Normal);
                System.IO.File.Delete(strSourceFileName);
                System.IO.File.Move(strDestFileName, strSourceFileName);
            }
        }

        /// <summary>
        /// 指定したファイルを指定したキーで復号化し保存します
        /// </summary>
        /// <param name="strKey">キー</param>
        /// <param name="strSourceFileName">暗号化されたファイル</param>
        /// <param name="strDestFileName">復号化するファイル名</param>
        public void DecryptFile(string strKey, string strSourceFileName, string strDestFileName)
        {
            bool blnTempFile = false;                           //仮のファイルを生成したか？

            SymmetricAlgorithm SAlgorithm = SymmetricAlgorithm.Create();     //対象
            byte[] bytKey = GetLegalKey(SAlgorithm, strKey);                 //キー
            ICryptoTransform ct = SAlgorithm.CreateDecryptor(bytKey, IV);

            //ファイル名が等しい場合は一時ファイルを生成する
            if (strDestFileName.ToUpper() == strSourceFileName.ToUpper())
            {
                blnTempFile = true;
                strDestFileName = System.IO.Path.GetDirectoryName(strDestFileName) + @"\Temp.xml";
            }
            System.IO.FileStream ifs = System.IO.File.OpenRead(strSourceFileName);
            CryptoStream cs = new CryptoStream(ifs, ct, CryptoStreamMode.Read);

            // The cipher text is decrypted one byte at a time through a one-byte buffer.
            byte[] bytBuffer = new byte[1];
            // This first read sits outside the try block, so a failure here throws before the
            // destination file has been created.
            int intRead = cs.Read(bytBuffer, 0, bytBuffer.Length);
            System.IO.Stream f = System.IO.File.Create(strDestFileName);

            while (intRead > 0)
            {
                f.Write(bytBuffer, 0, intRead);
                // A failed read, for example padding that does not match because the key is wrong,
                // closes both files, deletes the partly written output and rethrows.
                try
                {
                    intRead = cs.Read(bytBuffer, 0, bytBuffer.Length);
                }
                catch (Exception)
                {
                    ifs.Close();
                    f.Close();
                    System.IO.File.Delete(strDestFileName);
                    throw;
                }
            }

            ifs.Close();
            f.Close();

            //一時ファイルの場合は属性を変更して削除し、リネームする
            if (blnTempFile == true)
            {
                System.IO.File.SetAttributes(strSourceFileName, FileAttributes.Normal);
                System.IO.File.Delete(strSourceFileName);
                System.IO.File.Move(strDestFileName, strSourceFileName);
            }
        }

        /// <summary>
        /// 指定したファイルを指定したキーで復号化しデータリーダーを返します
        /// </summary>
        /// <param name="strKey">キー</param>
        /// <param name="strSourceFileName">暗号化されたファイル</param>
        public StreamReader DecryptStream(string strKey, string strSourceFileName)
        {
            SymmetricAlgorithm SAlgorithm = SymmetricAlgorithm.Create();     //対象
            byte[] bytKey = GetLegalKey(SAlgorithm, strKey);                 //キー
            ICryptoTransform ct = SAlgorithm.CreateDecryptor(bytKey, IV);

            System.IO.FileStream ifs = System.IO.File.OpenRead(strSourceFileName);
            CryptoStream cs = new CryptoStream(ifs, ct, CryptoStreamMode.Read);
            // The caller owns the returned reader, and disposing it closes the CryptoStream and
            // the file under it.
            return new StreamReader(cs);
        }

        /// <summary>
        /// 文字列を指定したキーで暗号化します
        /// </summary>
        /// <param name="strKey">キー</param>
        /// <param name="strSourceString">文字列</param>
        public string EncryptString(string strKey, string strSourceString)
        {
            SymmetricAlgorithm SAlgorithm = SymmetricAlgorithm.Create();     //対象
            byte[] bytKey = GetLegalKey(SAlgorithm, strKey);                 //キー
            ICryptoTransform ct = SAlgorithm.CreateEncryptor(bytKey, IV);

            byte[] bytBuffer = Encoding.UTF8.GetBytes(strSourceString);

            MemoryStream ms = new MemoryStream();
            CryptoStream cs = new CryptoStream(ms, ct, CryptoStreamMode.Write);

            cs.Write(bytBuffer, 0, bytBuffer.Length);
            cs.FlushFinalBlock();

            // GetBuffer can return an array longer than the data written, so only the first
            // ms.Length bytes are encoded. For example, 5 UTF-8 bytes with a 16-byte block and the
            // default PKCS7 padding give 16 bytes and 24 Base64 characters.
            byte[] bytText = ms.GetBuffer();

            int i = (int)ms.Length;
            ms.Close();
            return Convert.ToBase64String(bytText, 0, i);
        }

        /// <summary>
        /// 文字列を指定したキーで復号化します
        /// </summary>
        /// <param name="strKey">キー</param>
        /// <param name="strSourceString">暗号化した文字列</param>
        public string DecryptString(string strKey, string strSourceString)
        {
            SymmetricAlgorithm SAlgorithm = SymmetricAlgorithm.Create();     //対象
            byte[] bytKey = GetLegalKey(SAlgorithm, strKey);                 //キー
            ICryptoTransform ct = SAlgorithm.CreateDecryptor(bytKey, IV);

            // The input must be valid Base64 produced by EncryptString, because FromBase64String
            // throws on anything else.
            byte[] bytBuffer = Convert.FromBase64String(strSourceString);

            MemoryStream ms = new MemoryStream(bytBuffer, 0, bytBuffer.Length);
            CryptoStream cs = new CryptoStream(ms, ct, CryptoStreamMode.Read);

            // The decrypted bytes are read back as text by StreamReader, which detects UTF-8 by
            // default and so matches how EncryptString encoded them.
            return new StreamReader(cs).ReadToEnd();
        }
    }
}
