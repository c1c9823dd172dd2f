using System.Security.Cryptography;
using System.Text;

namespace TaldaDor.MkGo.Crypto {
	/// <summary>
	/// AES-256 (CBC, PKCS7) の暗号化。鍵と IV は password と salt から PBKDF2 で作る。
	/// </summary>
	public class MkAES256Crypto {
		private byte[] key_;
		private byte[] iv_;

		public MkAES256Crypto(string password, string salt, int iterations)
		{
			// Rfc2898DeriveBytes の GetBytes(32) と GetBytes(16) を続けたものと同じ
			byte[] bytes = Rfc2898DeriveBytes.Pbkdf2(password, Encoding.UTF8.GetBytes(salt), iterations, HashAlgorithmName.SHA1, 48);
			key_ = bytes[..32];
			iv_ = bytes[32..];
		}

		public byte[] Encrypt(byte[] data)
		{
			using (Aes aes = Aes.Create()) {
				aes.Key = key_;
				return aes.EncryptCbc(data, iv_);
			}
		}

		public string DecryptText(byte[] data)
		{
			using (Aes aes = Aes.Create()) {
				aes.Key = key_;
				return Encoding.UTF8.GetString(aes.DecryptCbc(data, iv_));
			}
		}
	}
}
