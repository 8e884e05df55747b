/*
 * Supplies the database path and a database encryption key string. On the first call, a new GUID
 * string becomes a raw secret key entry in an empty in-memory Java KeyStore. The keystore is
 * serialized with a password derived from device identifiers and stored in secure storage as
 * Base64 under "db_access_key". Every call then loads that blob and reads the key back. The
 * password is a SHA-256 hash of the Android ID joined with a device id, in Base64, and is cached
 * after the first computation.
 */
using Android.Content;
using Android.Provider;
using Android.Security;
using Android.Telephony;
using Java.Security;
using Java.Util;
using Javax.Crypto;
using Logbook.MAUI.Core.Database.Services;
using Logbook.MAUI.Core.Essentials;
using AndroidApp = Android.App.Application;
using AndroidKeyStore = Java.Security.KeyStore;

namespace Logbook.MAUI.Droid.Services;

public class DatabaseServiceDroid : IDatabaseService
{
    /// <summary>
    /// 存储加密密钥
    /// </summary>
    private readonly ISecureStorageService _secureStorageService;

    /// <summary>
    /// Java安全密钥库实例
    /// </summary>
    private readonly AndroidKeyStore _ks;

    /// <summary>
    /// Android应用程序上下文
    /// </summary>
    private readonly Context _context;

    /// <summary>
    /// 密鑰存儲保護參數
    /// </summary>
    private readonly AndroidKeyStore.PasswordProtection _prot;

    /// <summary>
    /// 密碼哈希值緩存
    /// </summary>
    private char[] _pwdHash;

    /// <summary>
    /// 密鑰別名
    /// </summary>
    private readonly string _keyAlias = "QLLDBEK";

    /// <summary>
    /// Computes PwdHash at once for the protection parameter. The KeyStore instance is not loaded
    /// here; GetKey and RetrieveKey load it before use.
    /// </summary>
    public DatabaseServiceDroid(ISecureStorageService secureStorageService)
    {
        _secureStorageService = secureStorageService;
        _context = AndroidApp.Context;
        _ks = AndroidKeyStore.GetInstance(AndroidKeyStore.DefaultType);
        _prot = new AndroidKeyStore.PasswordProtection(PwdHash);
    }

    /// <summary>
    /// 生成密碼哈希值（基於設備唯一標識）
    /// </summary>
    private char[] PwdHash
    {
        get
        {
            if (_pwdHash != null)
            {
                return _pwdHash;
            }

            string deviceId = GetDeviceId();
            var salt = $"{Settings.Secure.GetString(_context.ContentResolver, Settings.Secure.AndroidId)}-{deviceId}";

            MessageDigest digest = MessageDigest.GetInstance("SHA-256");
            digest.Update(System.Text.Encoding.UTF8.GetBytes(salt));
            // SHA-256 gives 32 bytes, which Base64 turns into a 44-character password,
            // ceil(32/3)*4 = 44.
            _pwdHash = Convert.ToBase64String(digest.Digest()).ToCharArray();
            return _pwdHash;
        }
    }

    public string GetDbPath(string fileName)
    {
        // The file name is joined to the app's UserProfile folder.
        return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), fileName);
    }

    /// <summary>
    /// 获取加密密钥（自动生成新密钥如果不存在）
    /// </summary>
    /// <returns>数据库加密密钥</returns>
    public async Task<string> GetKey()
    {
        var existingKey = await _secureStorageService.GetAsync("db_access_key");
        // A key is generated only when nothing is stored; otherwise the stored keystore is reused.
        if (string.IsNullOrEmpty(existingKey))
        {
            // A 36-character GUID string; its UTF-8 bytes become the secret key material.
            string newDbKey = Guid.NewGuid().ToString();
            using (var ms = new MemoryStream())
            {
                var entry = new AndroidKeyStore.SecretKeyEntry(new SecretKey(newDbKey));
                // The keystore must be initialized before SetEntry, and here it is loaded empty,
                // with no input stream, under the derived password.
                LoadEmptyKeyStore(PwdHash);

                _ks.SetEntry(_keyAlias, entry, _prot);
                // The keystore is serialized into memory so the whole blob can go into secure
                // storage as text.
                _ks.Store(ms, PwdHash);

                await _secureStorageService.SetAsync("db_access_key",
                    Convert.ToBase64String(ms.ToArray()));
            }
        }

        // The key is read back from storage in both cases, so new and existing keys are returned
        // the same way.
        return await RetrieveKey();
    }

    private string GetDeviceId()
    {
        try
        {
            var telephonyManager = _context.GetSystemService(Context.TelephonyService) as TelephonyManager;
            // Uses the telephony device id when one is available; otherwise, or if the call
            // throws, uses Build.Serial.
            return telephonyManager?.DeviceId ?? Android.OS.Build.Serial;
        }
        catch
        {
            return Android.OS.Build.Serial;
        }
    }
    private async Task<string> RetrieveKey()
    {
        string sEnc = await _secureStorageService.GetAsync("db_access_key");
        var output = string.Empty;
        using (var ms = new MemoryStream(Convert.FromBase64String(sEnc)))
        {
            // Decrypts the stored blob with the same derived password used when storing it.
            _ks.Load(ms, PwdHash);
            IEnumeration e = _ks.Aliases();
            while (e.HasMoreElements)
            {
                var alias = e.NextElement().ToString();
                if (alias.Equals(_keyAlias))
                {
                    // Only an entry under the key alias that is a secret key entry counts. Its raw
                    // bytes are decoded from UTF-8 back to the GUID string. If no alias matches,
                    // the result is an empty string.
                    if (_ks.GetEntry(alias, _prot) is AndroidKeyStore.SecretKeyEntry entry)
                    {
                        var keyBytes = entry.SecretKey.GetEncoded();
                        output = System.Text.Encoding.UTF8.GetString(keyBytes);
                    }
                }
            }
        }

        return output;
    }
    private void LoadEmptyKeyStore(char[] password)
    {
        // The JNI call invokes KeyStore.load(InputStream, char[]) with a null stream handle, which
        // makes the keystore empty.
        IntPtr method = Android.Runtime.JNIEnv.GetMethodID(_ks.Class.Handle, "load", "(Ljava/io/InputStream;[C)V");
        IntPtr instance = IntPtr.Zero;
        IntPtr intPtr = Android.Runtime.JNIEnv.NewArray(password);
        Android.Runtime.JNIEnv.CallVoidMethod(_ks.Handle, method, new Android.Runtime.JValue[]
        {
            new Android.Runtime.JValue (instance),
            new Android.Runtime.JValue (intPtr)
        });
        Android.Runtime.JNIEnv.DeleteLocalRef(instance);
        if (password != null)
        {
            // The Java char array is copied back into password before its local reference is
            // released.
            Android.Runtime.JNIEnv.CopyArray(intPtr, password);
            Android.Runtime.JNIEnv.DeleteLocalRef(intPtr);
        }
    }

    /// <summary>
    /// 密鑰實現類（用於存儲字符串密鑰）
    /// </summary>
    private class SecretKey : Java.Lang.Object, ISecretKey
    {
        /// <summary>
        /// Holds the key as UTF-8 bytes. GetEncoded returns this array, and RetrieveKey decodes it
        /// after the keystore round trip.
        /// </summary>
        private readonly byte[] _bytes;

        public SecretKey(string key)
        {
            _bytes = System.Text.Encoding.UTF8.GetBytes(key);
        }

        public byte[] GetEncoded()
        {
            return _bytes;
        }

        public string Algorithm => "RAW";
        public string Format => "RAW";
    }
}
