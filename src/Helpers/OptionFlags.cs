namespace BrineRa.Helpers
{
    // dwFlags of kernel32's MoveFileEx
    public enum OptionFlags
    {
        /// <summary>
        /// 4 is MOVEFILE_DELAY_UNTIL_REBOOT; no other flags are declared.
        /// </summary>
        DelayUntilReboot = 4
    }
}
