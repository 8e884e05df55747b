/*
 * Stores a message's id, title and update date under an auto-incremented row key.
 */
using SQLite;

namespace Logbook.MAUI.Core.Database.Models;

public class AppMessageView : IPersistable
{
    [PrimaryKey, AutoIncrement] public int Id { get; set; }
    public int MessageId { get; set; }
    public string Title { get; set; }
    public DateTime UpdateDate { get; set; }
}
