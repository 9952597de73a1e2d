using System.Text;
using System.Security.Cryptography;

public class Utilities {
	static string[] secrets = { "MadNinja", "DriverLevels" };

	// Signs a saved value, so that a value edited by hand no longer matches its sum
	public static string Md5Sum(string text, int key){
		byte[] hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(text + secrets[key]));
		StringBuilder sum = new StringBuilder();
		foreach(byte b in hash){
			sum.Append(b.ToString("x2"));
		}
		return sum.ToString();
	}
}
