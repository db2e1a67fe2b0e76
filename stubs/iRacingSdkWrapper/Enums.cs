// Stand-in for iRacingSdkWrapper (the iRacing SDK), not the real library: the enums that telemetry
// replayed from a recording carries, with iRacing's values (irsdk_TrkLoc, irsdk_SessionState).
namespace iRacingSdkWrapper
{
    public enum TrackSurfaces
    {
        NotInWorld = -1,
        OffTrack = 0,
        InPitStall = 1,
        AproachingPits = 2,
        OnTrack = 3
    }

    public enum SessionStates
    {
        Invalid = 0,
        GetInCar = 1,
        ParadeLaps = 3,
        Racing = 4,
        Checkered = 5,
        CoolDown = 6
    }
}
