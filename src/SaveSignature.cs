using System.Security.Cryptography;

namespace HMSaveEditor
{
	/// <summary>
	/// Computes and checks the save game signature.
	/// </summary>
	public class SaveSignature
	{
		// HMAC SHA1 object
		private HMACSHA1        hmac;

		public  HMACSHA1 Hmac
        {
            get { return hmac; }
            set { hmac = value; }
        }

		// Key parts
		private byte[] p1 = { 0x00, 0x00, 0x00, 0x00 };
		private byte[] p2 = { 0x00, 0x00, 0x00, 0x00 };
		private byte[] p3 = { 0x00, 0x00, 0x00, 0x00 };
		private byte[] p4 = { 0x00, 0x00, 0x00, 0x00 };

		/// <summary>
		/// The 16-byte key is built from the four parts: p2 reversed fills bytes 0-3, p1 fills
		/// bytes 4-7, and p3 and p4 alternate through bytes 8-15, with p3 on the even bytes.
		/// </summary>
		public SaveSignature()
		{
			// Create Key
			byte[] k = new byte[16];
			for(int i=0;i<4;i++)
			{
				k[i] = p2[3-i];
				k[i+4] = p1[i];
				k[i*2+8] = p3[i];
				k[i*2+9] = p4[i];
			}

			// Create HMACSHA1 object to be used later
			hmac = new HMACSHA1(k);

			// Clear key
			k = new byte[16];

			// Done
			return;
		}

		// Match Signature function
		public bool VerifySignature(byte[] signature, byte[] data)
		{
			// Hash the data
			byte[] computed = hmac.ComputeHash(data);

			// Initialize return variable        
			bool matches = false;

			// Match computed with present
			if (computed.Length==signature.Length)
			{
				int i=0;
				for(;i<computed.Length;i++)
				{
					if (computed[i]!=signature[i])
						break;
				}
				// i reaches the hash length only when no byte differed. A signature of any other
				// length never matches.
				if (i==computed.Length)
					matches=true;
			}

			// Done
			return(matches);
		}
	}
}
