/*
 * Collects shared helpers: taking the tail of a sequence, running actions on a control's UI
 * thread, division that returns zero for a zero denominator, time-window tests, and clearing an
 * event's subscribers through reflection. ClearEventInvocations relies on the private
 * GetEventField lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace BrineRa
{
    public static class Extensions
    {
        // IEnumerable Extensions
        public static IEnumerable<T> TakeLast<T>(this IEnumerable<T> coll, int N)
        {
            // Reversing twice keeps the original order. An N of zero or less gives an empty
            // sequence, and an N past the count gives all items.
            return coll.Reverse().Take(N).Reverse();
        }

        public static void InvokeIfRequired(this Control c, Action<Control> action)
        {
            // Invoke blocks until the UI thread has run the action. When the caller is already on
            // the UI thread, the action simply runs inline.
            if (c.InvokeRequired)
            {
                c.Invoke(new Action(delegate
                {
                    action(c);
                }));
            }
            else
            {
                action(c);
            }
        }

        public static void BeginInvokeIfRequired(this Control c, Action<Control> action)
        {
            // Unlike InvokeIfRequired, this queues the action and returns at once when
            // marshalling, so the caller may continue before the action runs.
            if (c.InvokeRequired)
            {
                c.BeginInvoke(new Action((() =>
                {
                    action(c);
                })));
            }
            else
            {
                action(c);
            }
        }

        public static decimal SafeDivision(this decimal Numerator, decimal Denominator)
        {
            // A zero denominator yields 0 instead of throwing, e.g. 5m.SafeDivision(0) is 0.
            return Denominator == 0 ? 0 : Numerator / Denominator;
        }
        public static float SafeDivision(this float Numerator, float Denominator)
        {
            return Denominator == 0 ? 0 : Numerator / Denominator;
        }

        /// <returns>ListViewItem or null</returns>
        internal static ListViewItem GetSelectedItem(this ListView c)
        {
            return (c.SelectedItems.Count > 0) ? c.SelectedItems[0] : null;
        }

        public static void ClearEventInvocations(this object obj, string eventName)
        {
            var fi = GetEventField(obj.GetType(), eventName);
            if (fi == null) return;
            fi.SetValue(obj, null);
        }

        public static bool PitStallCountdown(this float value, float second, float margin)
        {
            // True only strictly inside the window: with value 10 and margin 0.5, it accepts 9.6
            // but not 9.5 or 10.5.
            return second < value + margin && second > value - margin;
        }

        public static bool PitStallCountdownReset(this float value, float second, float margin)
        {
            // True only once second is past value + margin, e.g. 10.6 for value 10 and margin 0.5.
            return second > value + margin;
        }

        private static FieldInfo GetEventField(this Type type, string eventName)
        {
            FieldInfo field = null;
            // Walks up the base types. At each level it first tries a delegate-typed field named
            // after the event, then a field named EVENT_ plus the upper-cased name. It returns
            // null if neither is found on any type.
            while (type != null)
            {
                /* Find events defined as field */
                field = type.GetField(eventName, BindingFlags.Static | BindingFlags.Instance | BindingFlags.NonPublic);
                if (field != null && (field.FieldType == typeof(MulticastDelegate) || field.FieldType.IsSubclassOf(typeof(MulticastDelegate))))
                    break;

                /* Find events defined as property { add; remove; } */
                field = type.GetField("EVENT_" + eventName.ToUpper(), BindingFlags.Static | BindingFlags.Instance | BindingFlags.NonPublic);
                if (field != null)
                    break;
                type = type.BaseType;
            }
            return field;
        }
    }
}
