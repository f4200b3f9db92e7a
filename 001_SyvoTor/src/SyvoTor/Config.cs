using System;
using System.Configuration;


namespace SyvoTor
{
	
	public class Config
	{
		/// <summary>
		/// Checks whether a key exists in the config file or not
		/// </summary>
		/// <param name="pKey">The key name</param>
		/// <returns>True for exists or False if not exists</returns>
		private static bool DoesExist( string pKey )
		{
			// An empty value still counts as existing; only a missing key gives null.
			return ConfigurationManager.AppSettings[pKey] != null;
		}
		/// <summary>
		/// Save a value to the configuration for the specified key
		/// </summary>
		public static void SetValue( string pKey, string pNewValue )
		{
			// The edit goes through the exe's file, while DoesExist checks the cached section;
			// both must agree for the update-or-add choice to hold.
			System.Configuration.Configuration vConfigFile = ConfigurationManager.OpenExeConfiguration( ConfigurationUserLevel.None );
			if ( DoesExist( pKey ) )
			{
				vConfigFile.AppSettings.Settings[pKey].Value = pNewValue;
			}
			else
			{
				vConfigFile.AppSettings.Settings.Add( pKey, pNewValue );
			}
			
			// Save writes the file only; without RefreshSection the cached appSettings would still
			// return the old value, so the order must stay save then refresh.
			vConfigFile.Save( ConfigurationSaveMode.Modified );
			ConfigurationManager.RefreshSection( "appSettings" );
		}
		/// <summary>
		/// Gets a value to the configuration for the specified key
		/// </summary>
		public static string GetValue( string pKey, bool pOptional )
		{
			string functionReturnValue = default( string );
			if ( DoesExist( pKey ) )
			{
				functionReturnValue = ConfigurationManager.AppSettings[pKey];
			}
			else if ( pOptional )
			{
				functionReturnValue = null;
			}
			else
			{
				// Required keys fail loudly here instead of returning null.
				throw new Exception( ResourceStrings.GetString(26) + pKey + ResourceStrings.GetString(124) );
			}
			return functionReturnValue;
		}
		/// <summary>
		/// Gets a required value from the configuration for the specified key
		/// </summary>
		public static string GetValue( string pKey )
		{
			return GetValue( pKey, false );
		}
		/// <summary>
		/// Gets a value to the configuration for the specified key
		/// </summary>
		public static string GetValue( string pKey, string pDefault )
		{
			// Returns pDefault only when the key is absent, never for an empty value.
			return DoesExist( pKey ) ? ConfigurationManager.AppSettings[pKey] : pDefault;
		}
		/// <summary>
		/// Gets a connection string from the configuration file
		/// </summary>
		public static string GetConnectionString( string pName )
		{
			// An unknown name has no entry, so dereferencing it throws rather than returning null.
			return ConfigurationManager.ConnectionStrings[pName].ConnectionString;
		}
	}
}
