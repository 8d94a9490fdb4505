// Stand-in for CodeStage Anti-Cheat Toolkit's SpeedHackDetector: nothing is detected here, so Dispose
// has nothing to stop.
namespace CodeStage.AntiCheat.Detectors
{
    public static class SpeedHackDetector
    {
        public static void Dispose()
        {
        }
    }
}
