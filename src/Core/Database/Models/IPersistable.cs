/*
 * Gives a stored model the integer Id that repository upserts work with.
 */
namespace Logbook.MAUI.Core.Database.Models;

public interface IPersistable
{
    public int Id { get; set; }
}
