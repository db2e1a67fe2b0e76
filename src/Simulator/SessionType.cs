/*
 * Names session kinds; None comes first, so an unset value reads None.
 */
using BrineRa;
using iRSDKSharp;
using NAudio.Wave;
using iRacingSdkWrapper;

namespace BrineRa.Simulator
{
    public enum SessionType
    {
        None,
        Practice,
        Qualify,
        Warmup,
        Race
    }

    
}
