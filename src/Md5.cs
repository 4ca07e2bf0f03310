/*
 * Hashes a string with MD5 and returns the digest as text, through one static method.
 */
using System.Security.Cryptography;
using System.Text;

public class Md5 {

	// Lowercase hex MD5 of the UTF-8 bytes.
	static public string Md5Sum(string strToEncrypt){
		byte[] hashBytes = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(strToEncrypt));
		StringBuilder hash = new StringBuilder();
		// Each byte becomes two hex digits, zero-padded, so the 16-byte digest always gives 32
		// characters.
		foreach(byte b in hashBytes) hash.Append(b.ToString("x2"));
		return hash.ToString();
	}
}
