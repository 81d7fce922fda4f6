/*
 * Opens one SQLite connection per DatabaseMode on first request, creates the cache tables at that
 * point, and reuses the connection afterwards. DBConnection guards only the dictionary, so callers
 * serialize their queries through DBLocker.
 */
using System;
using System.Collections.Generic;
using System.IO;
using NorleVio.Grocery.Entity.Tactical;
using SQLite;

namespace NorleVio.Core.Database
{
	public enum DatabaseMode
	{
		IsolatedStorage
	}

	/// <summary>
	/// The app's SQLite product cache: one connection a mode, in the app's home folder
	/// ($GROCERY_HOME, else ~/.grocery); lock DBLocker[mode] around its use.
	/// </summary>
	public class DBManager
	{
		#region Constants

		const String DatabaseFileName = "Grocery.db3";

		#endregion

		#region Fields

		private static object syncRoot = new Object();
		private static Dictionary<DatabaseMode, SQLiteConnection> connections = new Dictionary<DatabaseMode, SQLiteConnection>();
		/// <summary>
		/// Every mode in the enum already has its lock object here, so nothing needs to be added
		/// for DBLocker[mode].
		/// </summary>
		private static Dictionary<DatabaseMode, object> dbLocker = new Dictionary<DatabaseMode, object>()
		{
			{ DatabaseMode.IsolatedStorage, new Object() }
		};

		#endregion

		public static Dictionary<DatabaseMode, object> DBLocker
		{
			get { return dbLocker; }
		}

		public static SQLiteConnection DBConnection(DatabaseMode mode)
		{
			lock (syncRoot)
			{
				SQLiteConnection connection;
				if (!connections.TryGetValue(mode, out connection))
				{
					// Every mode opens the same file path, so different modes would share one
					// database file.
					connection = new SQLiteConnection(Path.Combine(HomeFolder(), DatabaseFileName));
					// CreateTable leaves an existing table in place, so rows cached in earlier
					// runs survive.
					connection.CreateTable<ProductEntity>();
					connection.CreateTable<FavouriteProductEntity>();
					connection.CreateTable<UsualProductEntity>();
					connection.CreateTable<ListProductsByOfferEntity>();
					connection.CreateTable<ProductBySpecialOffersEntity>();
					connections.Add(mode, connection);
				}
				return connection;
			}
		}

		static String HomeFolder()
		{
			String home = Environment.GetEnvironmentVariable("GROCERY_HOME");
			if (String.IsNullOrEmpty(home))
			{
				home = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".grocery");
			}
			// CreateDirectory does nothing if the folder already exists. It runs on each first
			// connection so the folder is there before SQLite opens the file.
			Directory.CreateDirectory(home);
			return home;
		}
	}
}
