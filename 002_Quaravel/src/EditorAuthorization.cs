using UnityEngine;
using System;
using System.IO;

namespace Quaravel
{

	public class EditorAuthorization : PasswordAuthorization
	{

		/// <summary>
		/// Relative path, so it resolves against the process working directory.
		/// </summary>
		public static string CredentialsFilePath = ".quaravelEditorCredentials";

		public EditorAuthorization( HostConfiguration authHost, string clientId ) : base( authHost, clientId )
		{
			string username, passwordHash;

			if ( LoadCredentials( out username, out passwordHash ) )
			{
				SetPrehashedCredentials( username, passwordHash );
			}
		}

		/// <summary>
		/// Works only inside the editor. The file must hold exactly "name:hash". A missing file,
		/// empty text or any number of colons other than one returns false with both outputs null.
		/// </summary>
		public static bool LoadCredentials( out string username, out string passwordHash )
		{
			if ( Application.isEditor )
			{
				try
				{
					string fileContents = File.ReadAllText( CredentialsFilePath );

					if ( !String.IsNullOrEmpty( fileContents ) )
					{

						string[] splitFile = fileContents.Split( ':' );
						if ( splitFile.Length == 2 )
						{
							username = splitFile[ 0 ];
							passwordHash = splitFile[ 1 ];
							return true;
						}
					}
				}
				catch ( System.Exception )
				{
				}
			}

			username = null;
			passwordHash = null;
			return false;
		}
	}

}
