/*
 * One menu tile: a label, a background colour, an icon, and a flag for whether it is available.
 */
using System;
using Xamarin.Forms;

namespace TordaVia.Models.PPOB
{
    public class PPOBMenu
    {
        public String Label { get; set; }
        public Color BgColor { get; set; }
        public ImageSource Icon { get; set; }

        public bool Available { get; set; }
    }
}
