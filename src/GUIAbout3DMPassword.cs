using System.Security.Cryptography;
using System.Text;

public partial class GUIAbout3DM {

	// The subscription key for a seed and a kind of key, in AsciiChars.
	public virtual string generatePassword(string seed, string kind){
		byte[] hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(kind + seed));
		StringBuilder password = new StringBuilder();
		foreach(byte b in hash) password.Append(AsciiChars[b % AsciiChars.Length]);
		return password.ToString().Replace(" ", string.Empty);
	}
}
