/*
 * Holds one setting: the database connection string.
 */
namespace SERP.ZalroLio.DB.Configs
{
    public class ZalroLioDBSettings
    {
        public string ConnectionString { get; set; }
    }
}
