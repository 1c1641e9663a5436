/* Stand-in for User32.dll's GetDesktopWindow (Windows only; Mono's own user32 mapping,
 * libMonoSupportW, lacks it). 013's screens call it only to hand the handle to
 * Graphics.FromHwnd for the screen's DPI; 0, the root window, is the handle Mono's
 * Graphics.FromHwnd takes for the whole screen. */
__attribute__((visibility("default"))) int GetDesktopWindow(void)
{
    return 0;
}
