using System;
using System.Collections.Generic;
using OxyPlot;
using OxyPlot.Series;
using OxyPlot.Axes;

namespace JallaTra.Core.Data
{
    public class SAOMovementPlot
    {
        public PlotModel CreatePlotModel(string title, List<DateTime> dates, List<double> values, bool isMoneyLine = false)
        {
            // These sentinels give way to the first value, which holds for values within plus or
            // minus one billion.
            double minValue = 1000000000;
            double maxValue = -1000000000;
            PlotModel model = new PlotModel
            {
                Title = title
            };
            // With no dates, both ends are the current time, so the date axis has zero width.
            DateTime beginDateTime = DateTime.Now;
            DateTime endDateTime = DateTime.Now;
            if (dates.Count > 0)
            {
                beginDateTime = dates[0];
                endDateTime = dates[(dates.Count - 1)];
            }
            LineSeries s = new LineSeries();
            for (int i = 0; i < values.Count; i++)
            {
                double value = values[i];
                if (value > maxValue)
                {
                    maxValue = value;
                }
                if (value < minValue)
                {
                    minValue = value;
                }
                // dates is indexed per value, so it needs at least as many entries as values.
                s.Points.Add(new DataPoint(DateTimeAxis.ToDouble(dates[i]), value));
            }
            model.Series.Add(s);
            // With no values the sentinels are reset, so the axis spans -0.5 to 0.5.
            if (values.Count == 0)
            {
                minValue = 0;
                maxValue = 0;
            }
            // Padding keeps even a single value on a one-unit range, for example 3 gives 2.5 to
            // 3.5.
            minValue -=0.5F;
            maxValue +=0.5F;


            


            LinearAxis axis = new LinearAxis
            {
                Position = AxisPosition.Left,
                MinimumPadding = 0,
                MaximumPadding = 0.06,
                Minimum = minValue,
                Maximum = maxValue
            };



            if (isMoneyLine)
            {
                // Steps are a fifth and a tenth of the range, for example -110 to 150 becomes
                // -110.5 to 150.5, giving a major step of 52.2 and a minor step of 26.1.
                axis.MajorStep = Math.Abs(maxValue - minValue)/5;
                axis.MinorStep = Math.Abs(maxValue - minValue) / 10;
            }
            else
            {
                axis.MajorStep = 1;
                axis.MinorStep = .5;
            }
            axis.MajorGridlineStyle = LineStyle.Dot;


            double beginValue = DateTimeAxis.ToDouble(beginDateTime);
            double endValue = DateTimeAxis.ToDouble(endDateTime);
            DateTimeAxis dateAxis = new DateTimeAxis
            {
                Position = AxisPosition.Bottom,
                Minimum = beginValue,
                Maximum = endValue
            };

  

            // Labels show month/day and a 12-hour time without AM or PM.
            dateAxis.LabelFormatter = d => DateTimeAxis.ToDateTime(d).ToString("M/d h:mm");



            dateAxis.IntervalLength = 65;
            model.Axes.Add(dateAxis);
            model.Axes.Add(axis);
            return model;
        }
    }
}
