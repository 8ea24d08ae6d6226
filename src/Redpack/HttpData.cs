/*
 * A string-to-string dictionary type with only a parameterless constructor.
 */
using System.Collections.Generic;
using LitJson;
using System.Security.Cryptography;

namespace Redpack
{
	public class HttpData : Dictionary<string, string>
	{
		public HttpData()
		{
			
		}
	}
}
