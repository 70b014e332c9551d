/*
 * Loads iCalendar files into holiday objects and saves holidays or events back to iCalendar files.
 * Every load method reads the file with iCalendarReader and passes each event through GetHoliday.
 * GetHoliday drops cancelled events, optionally non-whole-day events and optionally events outside
 * given categories, then converts the rest with a caller's callback or with iCalendarConverter. A
 * file that does not exist yields null instead of a list. The save methods build a fresh
 * iCalendarComponent, fill its Events and hand it to iCalendarWriter.
 */
using System;
using System.IO;
using System.Collections.Generic;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Calendar;

namespace GrapeCity.iCalendar
{
  internal class iCalendarHelper
  {
  
    /// <summary>
    /// Defaults to keeping only whole-day events, with no category filter and no callback.
    /// </summary>
    public static List<HolidayBase> LoadHolidayFromiCalendar(String fileName)
    {
      return LoadHolidayFromiCalendar(fileName, true);
    }
    public static List<HolidayBase> LoadHolidayFromiCalendar(String fileName,bool isWholeDayEvent)
    {
      return LoadHolidayFromiCalendar(fileName, isWholeDayEvent, null);
    }
    public static List<HolidayBase> LoadHolidayFromiCalendar(String fileName, String[] matchCategories,bool isWholeDayEvent)
    {
      return LoadHolidayFromiCalendar(fileName, matchCategories, isWholeDayEvent, null);
    }
    
    public static List<HolidayBase> LoadHolidayFromiCalendar(String fileName, bool isWholeDayEvent,iCalendarEventLoadingCallback callback)
    {
      return LoadHolidayFromiCalendar(fileName,null, isWholeDayEvent, callback);
    }
    /// <summary>
    /// Events that fail the filters, or for which the callback returns null, are left out; the
    /// holidays that remain keep the order of the file's events.
    /// </summary>
    public static List<HolidayBase> LoadHolidayFromiCalendar(String fileName, String[] matchCategories, bool isWholeDayEvent, iCalendarEventLoadingCallback callback)
    {
      if (File.Exists(fileName))
      {
        List<HolidayBase> list = new List<HolidayBase>();
        iCalendarComponent iCalendar = iCalendarReader.Read(fileName);
        for (int i = 0; i < iCalendar.Events.Count; i++)
        {
           HolidayBase holiday = GetHoliday(iCalendar.Events[i], matchCategories, isWholeDayEvent,callback);
           if (holiday != null)
           {
             list.Add(holiday);
           }
        }
        return list;
      }
      else
        return null;
    }
    
    
    /// <summary>
    /// When isAppendToOnecalendar is true, holidays are grouped into one HolidayStyle per distinct
    /// comma-joined category string, created in the order first seen; events without categories
    /// share the style keyed by the empty string. When it is false, the list holds a single style
    /// made with the parameterless constructor. That style receives every holiday and is returned
    /// even if it stays empty.
    /// </summary>
    public static List<HolidayStyle> LoadHolidayFromiCalendar(String fileName,String[] matchCategories, bool isAppendToOnecalendar,bool isWholeDayEvent, iCalendarEventLoadingCallback callback)
    {
      if (File.Exists(fileName))
      {
        List<HolidayStyle> list = new List<HolidayStyle>();
        if (!isAppendToOnecalendar)
        {
          list.Add(new HolidayStyle());
        }
        iCalendarComponent iCalendar = iCalendarReader.Read(fileName);
        for (int i = 0; i < iCalendar.Events.Count; i++)
        {
          HolidayBase holiday = GetHoliday(iCalendar.Events[i], matchCategories, isWholeDayEvent, callback);
          if (holiday != null)
          {
            if (isAppendToOnecalendar)
            {
              HolidayStyle style = null;
              for (int j = 0; j < list.Count; j++)
              {
                // Names are compared with ordinal string equality, so category order matters and
                // A,B and B,A form separate styles.
                if (list[j].Name == GetCategories(iCalendar.Events[i]))
                {
                  style = list[j];
                  break;
                }
              }
              if (style == null)
              {
                style = new HolidayStyle(GetCategories(iCalendar.Events[i]));
                list.Add(style);
              }
              style.Holidays.Add(holiday);
            }
            else
            {
              list[0].Holidays.Add(holiday);
            }
          }
        }
        return list;
      }
      else
        return null;
    }

    /// <summary>
    /// Filters run in this order: cancelled events are dropped first, then non-whole-day events
    /// when isWholeDayEvent is set, then events with no matching category when matchCategories is
    /// not null. Survivors go to the callback if one is given, else to iCalendarConverter; a null
    /// result tells the caller to skip the event.
    /// </summary>
    private static HolidayBase GetHoliday(iCalendarEvent value,string[] matchCategories, bool isWholeDayEvent, iCalendarEventLoadingCallback callback)
    {
      bool ischeck = true;
      if (IsCancelldeEvent(value))
      {
        ischeck = false;
      }

      if (ischeck && isWholeDayEvent)
      {
        ischeck = IsWholeDayEvent(value);
      }

      if (ischeck&&matchCategories!=null)
      {
        ischeck = IsMatchCategory(value, matchCategories);
      }
      HolidayBase event1 = null;
      if (ischeck)
      {
        if (callback != null)
        {
          event1 = callback(value.Categories, value.Summary, value.Start, value.End);
        }
        else
        {
          event1 = iCalendarConverter.ConvertEventToHolidayBase(value);
        }
      }
      return event1;
    }
    
    
    /// <summary>
    /// An empty list adds nothing. Otherwise all holidays go into one new style, registered under
    /// the name SafeHolidayStyleName supplies.
    /// </summary>
    public static void AppendEventsToCalendar(GcCalendar calendar,List<HolidayBase> holidayList)
    {
      if (holidayList.Count > 0)
      {
        HolidayStyle style = new HolidayStyle();
        for (int i = 0; i < holidayList.Count; i++)
        {
          style.Holidays.Add(holidayList[i]);
        }
        style.Name = calendar.HolidayStyles.SafeHolidayStyleName;
        calendar.HolidayStyles.Add(style.Name, style);
      }
    }


    public static void SaveHolidayToiCalendar(GcCalendar calendar, String fileName)
    {
      SaveHolidayToiCalendar(calendar, fileName, null);
    }
    
    /// <summary>
    /// A non-empty categories array replaces the categories of every event written; null or empty
    /// keeps what the converter set. A file is written even when no events result.
    /// </summary>
    public static void SaveHolidayToiCalendar(GcCalendar calendar,String fileName,String[] categories)
    {
      iCalendarComponent iCalendar = new iCalendarComponent();
      for (int j = 0; j < calendar.HolidayStyles.Count; j++)
      {
        for (int i = 0; i < calendar.HolidayStyles[j].Holidays.Count; i++)
        {
          iCalendarEvent[] events = iCalendarConverter.ConvertHolidayToEvent(calendar.HolidayStyles[j].Holidays[i] as HolidayBase);
          if (events != null)
          {
            foreach (var evet in events)
            {
              if (categories != null && categories.Length > 0)
              {
                evet.Categories = categories;
              }
              iCalendar.Events.Add(evet);
            }
          }
        }
      }
      iCalendarWriter.Write(iCalendar, fileName);
    }

    public static void SaveHolidayToiCalendar(HolidayBase[] holiday, String fileName)
    {
      iCalendarComponent iCalendar = new iCalendarComponent();
      for (int i = 0; i < holiday.Length; i++)
      {
        iCalendarEvent[] events = iCalendarConverter.ConvertHolidayToEvent(holiday[i]);
        if (events != null)
        {
          iCalendar.Events.AddRange(events);
        }
      }
      iCalendarWriter.Write(iCalendar, fileName);
    }

    /// <summary>
    /// A null array writes a calendar with no events.
    /// </summary>
    public static void SaveiCalendarEvents(iCalendarEvent[] events, String fileName)
    {
      iCalendarComponent iCalendar = new iCalendarComponent();
      if (events != null)
      {
        iCalendar.Events.AddRange(events);
      }
      iCalendarWriter.Write(iCalendar, fileName);
    }


    /// <summary>
    /// Both ends must fall exactly at midnight, so a midnight-to-midnight span of several days also
    /// counts; milliseconds are not checked.
    /// </summary>
    public static bool IsWholeDayEvent(iCalendarEvent value)
    {
      return IsWholeDay(value.Start) && IsWholeDay(value.End);
    }

    /// <summary>
    /// An event counts as cancelled when its status is CANCELLED in any letter case, or when End is
    /// not after Start.
    /// </summary>
    public static bool IsCancelldeEvent(iCalendarEvent value)
    {
      if (string.Compare(value.Status, "CANCELLED", StringComparison.OrdinalIgnoreCase) == 0)
      {
        return true;
      }
      else if (value.End <= value.Start)
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// An event without categories matches only if the filter list contains an empty string.
    /// Otherwise one shared category is enough, compared ordinally and case-sensitively.
    /// </summary>
    private static bool IsMatchCategory(iCalendarEvent value,String[] matchCategories)
    {
      if (value.Categories == null)
      {
        return IsContains(matchCategories, string.Empty);
      }
      else
      {
        for(int i=0;i<matchCategories.Length;i++)
        {
          if (IsContains(value.Categories, matchCategories[i]))
          {
            return true;
          }
        }
        return false;
      }
    }
    private static  bool IsWholeDay(DateTime value)
    {
      return value.Hour == 0 && value.Minute == 0 && value.Second == 0;
    }
    private static bool IsContains(String[] values,String match)
    {
      for (int i = 0; i < values.Length; i++)
      {
        if (string.Compare(values[i], match, StringComparison.Ordinal) == 0)
        {
          return true;
        }
      }
      return false;
    }
    /// <summary>
    /// Categories A and B give A,B. Null categories give the empty string, which also serves as the
    /// style name for such events when grouping.
    /// </summary>
    public static String GetCategories(iCalendarEvent value)
    {
      if (value.Categories != null)
      {
        return string.Join(",", value.Categories);
      }
      return string.Empty;
    }
  }
}
