/*
 * Holds one calendar day: its date as a numeric string, the church and secular holiday instances
 * on it, its services, display flags and the holidays of the surrounding Sundays. GetAllHolidays
 * merges these into a new collection, and HasServices looks for any service not marked deleted.
 */
using System;
using System.Collections.ObjectModel;
using RENVATRA;
using LANROTOR.Recordsets;

namespace LANROTOR {
    /// <summary>Represents any calendar day in history.</summary>
    public sealed class LANROTORCalendarDay {
        /// <summary>
        /// Kept as text and parsed by the Date getter, so the default "0" reads back as 0.
        /// </summary>
        public string date = "0";
        public int dayOfYear = 0;
        public HolidayInstanceCollection holidayInstances = new HolidayInstanceCollection();
        public HolidayInstanceCollection secularHolidays = new HolidayInstanceCollection();
        public bool isDrawn = false;
        public bool isSelected = false;
        public bool isToday = false;
        public bool isMouseOver = false;
        public bool isSunday = false;
        public Collection<Service> services = new Collection<Service>();
        /// <summary>
        /// GetAllHolidays appends these two only when this day is not itself a Sunday.
        /// </summary>
        public HolidayInstance lastSunday = HolidayInstance.Empty;
        public HolidayInstance nextSunday = HolidayInstance.Empty;

        public int Date {
            get {
                return int.Parse(date);
            }
            set {
                try {
                    date = value.ToString();
                } catch (Exception ex) {
                    DebugLog.WriteLine("LANROTORCalendarDay.Date: " + ex.Message);
                }
            }
        }
        public bool IsHoliday {
            get {
                return holidayInstances.Count > 0;
            }
        }
        public bool IsToday {
            get {
                return isToday;
            }
            set {
                isToday = value;
            }
        }
        public HolidayInstanceCollection HolidayInstances {
            get {
                return holidayInstances;
            }
        }
        public HolidayInstanceCollection SecularHolidays {
            get {
                return secularHolidays;
            }
        }
        /// <summary>
        /// Builds a new collection, so callers can change it without touching this day. It adds the
        /// day's own holidays first, then the secular ones when includeSecular is true, then
        /// lastSunday and nextSunday for a day that is not a Sunday. For example, a weekday with
        /// one holiday and includeSecular false gives three entries.
        /// </summary>
        public HolidayInstanceCollection GetAllHolidays(bool includeSecular) {
            HolidayInstanceCollection returnValue = new HolidayInstanceCollection();
            foreach (HolidayInstance holidayInstance in holidayInstances)
                returnValue.Add(holidayInstance);
            if (includeSecular)
                foreach (HolidayInstance secularHoliday in secularHolidays)
                    returnValue.Add(secularHoliday);
            if (!isSunday) {
                returnValue.Add(lastSunday);
                returnValue.Add(nextSunday);
            }
            return returnValue;
        }
        /// <summary>
        /// Becomes true as soon as one service is not deleted; an empty list, or one whose services
        /// are all deleted, gives false.
        /// </summary>
        public bool HasServices {
            get {
                bool returnValue = false;
                foreach (Service service in services)
                    if (!service.IsDeleted)
                        returnValue = true;
                return returnValue;
            }
        }
    }
}
