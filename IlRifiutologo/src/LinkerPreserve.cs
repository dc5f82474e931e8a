/*
 * The static constructor names the two Akavache SQLite blob cache types, so a linker sees them
 * referenced and keeps them.
 */
using System;
using Akavache;
using Akavache.Sqlite3;
namespace IlRifiutologo
{
    [Preserve]
    public static class LinkerPreserve
    {
        static LinkerPreserve()
        {
            _ = typeof(Akavache.Sqlite3.SQLitePersistentBlobCache).FullName;
            _ = typeof(Akavache.Sqlite3.SQLiteEncryptedBlobCache).FullName;
        }
    }

    public class PreserveAttribute : Attribute
    {
    }
}
