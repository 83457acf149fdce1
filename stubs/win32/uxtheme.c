/* Stand-in for the Windows uxtheme functions the parts call: there are no themes here. */
int SetWindowTheme(void *hwnd, const void *subAppName, const void *subIdList) { return 0; }
