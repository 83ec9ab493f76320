/*
 * Maps screen densities to images and picks the one nearest a requested density.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Plugin.Settings;

namespace FenleFen.Core.Models
{
    public class DpiImageList: Dictionary<int, string>
    {
        public DpiImageList() : base()
        {
        }

        /// <summary>
        /// Null or empty values are skipped, so a list may hold fewer than three entries.
        /// </summary>
        public DpiImageList(string small, string medium, string large) : base()
        {
            if (!string.IsNullOrEmpty(small))  Add(120, small);
            if (!string.IsNullOrEmpty(medium)) Add(320, medium);
            if (!string.IsNullOrEmpty(large))  Add(640, large);
        }

        /// <summary>
        /// Sorts by distance from dpi; for 200 the distances are 80, 120 and 440, so the 120 entry
        /// wins. An empty list gives null.
        /// </summary>
        public string GetImageByDpi(double dpi)
        {
            if (!this.Any()) return null;

            return this
                .OrderBy(i => Math.Abs(i.Key - dpi))
                .First()
                .Value;
        }
    }
}
