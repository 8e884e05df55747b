/*
 * Draws a 270-degree hour gauge: a background track, then one or two coloured arcs for day and
 * night hours. Every value and colour comes from delegates read on each Draw call, so a redraw
 * shows the owner's current data. The index given at construction picks the mode: 1 shows only day
 * hours, 2 only night hours, and any other value draws night after day. CalculateProgress turns
 * hours into an end angle and DrawArc strokes between two angles.
 */
using Microsoft.Maui.Graphics;

namespace Logbook.MAUI.Features.Dashboard.Controls;

[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
public class GaugeDrawable : IDrawable
{
    private Func<double> _getDayHours;
    private Func<double> _getNightHours;
    private Func<double> _getMaxHours;
    private Func<double> _getNightMaxHours;
    private Func<Color> _getDayHoursColor;
    private Func<Color> _getNightHoursColor;
    private Func<Color> _getGaugeBreadthColor;
    private Func<float> _getGaugeThickness;
    private int _currentIndex;

    public GaugeDrawable(
        Func<double> getCurrentHours,
        Func<double> getDayHours,
        Func<double> getNightHours,
        Func<double> getMaxHours,
        Func<double> getNightMaxHours,
        Func<Color> getDayHoursColor,
        Func<Color> getNightHoursColor,
        Func<Color> getGaugeBreadthColor,
        Func<float> getGaugeThickness,
        int currentIndex
    )
    {
        _getDayHours = getDayHours;
        _getNightHours = getNightHours;
        _getMaxHours = getMaxHours;
        _getNightMaxHours = getNightMaxHours;
        _getDayHoursColor = getDayHoursColor;
        _getNightHoursColor = getNightHoursColor;
        _getGaugeBreadthColor = getGaugeBreadthColor;
        _getGaugeThickness = getGaugeThickness;
        _currentIndex = currentIndex;
    }

    public void Draw(ICanvas canvas, RectF dirtyRect)
    {
        float centerX = dirtyRect.Width / 2;
        float centerY = dirtyRect.Height / 2;
        // Half the stroke is subtracted so the thick stroke stays inside the rectangle; a 200 by
        // 100 rect with thickness 20 gives 50 - 10 = 40.
        float radius = Math.Min(centerX, centerY) - _getGaugeThickness() / 2;

        canvas.FillColor = Colors.Transparent;
        canvas.FillRectangle(dirtyRect);

        // Background arc
        canvas.StrokeColor = _getGaugeBreadthColor();
        canvas.StrokeSize = _getGaugeThickness();

        float startAngle = -135f; // Start from 225 degrees (-135 degrees)
        float endAngle = -45f;   // End at -45 degrees

        DrawArc(canvas, centerX, centerY, radius, startAngle, endAngle);

        double dayHours = _getDayHours();
        double nightHours = _getNightHours();
        Color dayHoursColor = _getDayHoursColor();
        Color nightHoursColor = _getNightHoursColor();
        float gaugeThickness = _getGaugeThickness();
        double maxHours = _getMaxHours();
        double nightMaxHours = _getNightMaxHours();

        if (this._currentIndex == 1)
        {
            // Clamped so the arc stops at the end of the track.
            if (dayHours >= maxHours) dayHours = maxHours;

            double dayEndAngle = CalculateProgress(dayHours, maxHours, startAngle);
            canvas.StrokeColor = dayHoursColor;
            canvas.StrokeSize = gaugeThickness;
            DrawArc(canvas, centerX, centerY, radius, startAngle, (float)dayEndAngle);
            return;
        }
        if (this._currentIndex == 2)
        {
            // Night hours are measured against maxHours here, not nightMaxHours.
            if (nightHours >= maxHours) nightHours = maxHours;

            double nightEndAngle = CalculateProgress(nightHours, maxHours, startAngle);
            canvas.StrokeColor = nightHoursColor;
            canvas.StrokeSize = gaugeThickness;
            DrawArc(canvas, centerX, centerY, radius, startAngle, (float)nightEndAngle);
            return;
        }

        // These three differences collapse to maxHours minus both hour values, so hoursLeft is the
        // room left on the gauge.
        double dayTargetHours = maxHours - nightMaxHours;
        double nightHoursLeft = nightMaxHours - nightHours;
        double dayHoursLeft = dayTargetHours - dayHours;
        double hoursLeft = nightHoursLeft + dayHoursLeft;

        // When day plus night exceeds maxHours, the overflow comes off day hours so the arcs
        // together fill the track; maxHours 10, nightMaxHours 3, day 9 and night 4 give hoursLeft
        // -3 and day 6.
        if (hoursLeft < 0)
        {
            dayHours = dayHours + hoursLeft;
        }

        // Day hours arc
        double dayAngle = CalculateProgress(dayHours, maxHours, startAngle);
        canvas.StrokeColor = dayHoursColor;
        canvas.StrokeSize = gaugeThickness;
        DrawArc(canvas, centerX, centerY, radius, startAngle, (float)dayAngle);

        // Night hours arc (starting after day hours)
        double nightAngle = CalculateProgress(nightHours, maxHours, dayAngle);
        canvas.StrokeColor = nightHoursColor;
        canvas.StrokeSize = gaugeThickness;
        DrawArc(canvas, centerX, centerY, radius, (float)dayAngle, (float)nightAngle);
    }

    /// <summary>
    /// sweepAngle goes to ICanvas.DrawArc as the end angle; true draws clockwise and false leaves
    /// the arc open.
    /// </summary>
    private void DrawArc(ICanvas canvas, float centerX, float centerY, float radius, float startAngle, float sweepAngle)
    {
        RectF arcRect = new RectF(
            centerX - radius,
            centerY - radius,
            radius * 2,
            radius * 2
        );
        canvas.DrawArc(arcRect, startAngle, sweepAngle, true, false);
    }

    private double CalculateProgress(double targetHours, double maxHours, double startAngle)
    {
        // From -135, 5 of 10 hours maps to 135 degrees and an end of -270.
        double mappedHoursAngle = (targetHours / maxHours) * 270;
        double endAngle = startAngle - mappedHoursAngle;

        if (mappedHoursAngle >= 270)
        {
            return -45;
        }
        else if (mappedHoursAngle >= 225 && mappedHoursAngle < 270)
        {
            // Shares from 225 up to 270 degrees shift by a full turn: 9 of 10 hours gives 243, so
            // -378 + 360 = -18, while 8 of 10 gives 216 and stays at -351.
            return endAngle + 360;
        }

        return endAngle;
    }
}
