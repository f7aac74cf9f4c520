using System.Security.Cryptography;

namespace RalbeVex
{
	public static class AY_CryptUtil
	{
		/// <summary>Google Play's purchase check: SHA1withRSA (PKCS#1 v1.5) against the store's 2048-bit public key (X.509 DER).</summary>
		public static bool VerifySignature_2048_Bit_PKCS1_v1_5 (byte[] data, byte[] signature, byte[] key)
		{
			try {
				using (RSA rsa = RSA.Create ()) {
					int read;
					rsa.ImportSubjectPublicKeyInfo (key, out read);
					return rsa.KeySize == 2048 && rsa.VerifyData (data, signature, HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1);
				}
			} catch (CryptographicException) {
				return false;
			}
		}
	}
}
