/*
 * Carries display metadata for a command as a custom attribute: a Spanish description, a default
 * description and a visibility flag, all fixed at construction and exposed read-only.
 */
using System;

namespace BrineRa
{
    public class DisplayCommandAttribute : Attribute
    {
        readonly string _vDescriptionES;
        readonly string _vDescriptionDefault;
        readonly bool _vShow;
        public string DescriptionES { get { return _vDescriptionES; } }
        public string DescriptionDefault { get { return _vDescriptionDefault; } }
        public bool Show { get { return _vShow; } }

        /// <summary>
        /// Show defaults to true, so a command is displayed unless it is marked otherwise.
        /// </summary>
        public DisplayCommandAttribute(string descriptionES, string descriptionDefault, bool show = true)
        {
            _vShow = show;
            _vDescriptionES = descriptionES;
            _vDescriptionDefault = descriptionDefault;
        }
    }
}
