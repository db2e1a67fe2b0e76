/*
 * Names two capture targets; Screen, listed first, is the default value zero.
 */
using BrineRa;
using System.Windows.Forms;
using NAudio.Wave;
using System.Drawing.Imaging;

namespace BrineRa.Managers
{
    public enum CaptureMode
    {
        Screen,
        Window
    }
}
