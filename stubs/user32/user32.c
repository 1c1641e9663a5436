/*
 * Stand-in for User32.dll's GetDesktopWindow, which App.Calibration's CalibrationForm and SpeakerDelayScreen
 * call to measure the screen with Graphics.FromHwnd. It returns 0, the root window handle that
 * Mono's Graphics.FromHwnd takes for the whole screen. Mono finds it through a dllmap in
 * App.Calibration.exe.config (see README, DSP notes).
 */
__attribute__((visibility("default"))) int GetDesktopWindow(void)
{
    return 0;
}
