namespace JalleLix.GoogleFirebase
{
    using Firebase.Database;

    /// <summary>
    /// The Firebase Realtime Database of the app, from its root: DB.Child("path") reads and writes
    /// there.
    /// </summary>
    public class DatabaseRealtime
    {
        public static DatabaseReference DB
        {
            get
            {
                return FirebaseDatabase.DefaultInstance.RootReference;
            }
        }
    }
}
