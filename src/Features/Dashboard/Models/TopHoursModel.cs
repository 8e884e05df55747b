/*
 * Supplies the icon, text color, hour count and postfix that DashboardTopViewControl copies onto
 * one tile.
 */
using Microsoft.Maui.Graphics;

namespace Logbook.MAUI.Features.Dashboard.Models;

public class TopHoursModel
{
    public ImageSource? Icon { get; set; }

    public Color TextColor { get; set; }

    public int Hours { get; set; }

    public string? Postfix { get; set; }
}
