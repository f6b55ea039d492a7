namespace ZENVOFEN.Model
{
    /// <summary>
    /// The add-database window's data: the name typed for the new database.
    /// </summary>
    public class ModelAddNewDatabase
    {
        public string DatabaseName { get; set; }
    }
}
