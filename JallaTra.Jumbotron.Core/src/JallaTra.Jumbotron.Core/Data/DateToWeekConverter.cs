using System;

namespace JallaTra.Core.Data
{
    /// <summary>
    /// Basic math to determine the week number based on the start and end of the season vs. the current date.
    /// </summary>
    public static class DateToWeekConverter
    {
        public static int DateToWeekNumber(DateTime date, DateTime seasonStartDate, DateTime seasonEndDate)
        {
            if (date < seasonStartDate)
                return 1;

            if (date > seasonEndDate)
                date = seasonEndDate;

            // Days 0-6 after the start are week 1 and day 7 starts week 2. For example, 15 days in
            // gives week 3.
            return (int)((date - seasonStartDate).TotalDays / 7) + 1;
        }
    }
}
