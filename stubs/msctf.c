/*
 * Stand-in for Windows' msctf.dll (Text Services Framework), which Mono does not have.
 * Only SetInputScope, which MainForm calls: it returns S_OK and changes nothing, as there is
 * no touch keyboard here. Built with gcc as libmsctf.so next to IssueCertApp.exe, where Mono
 * finds it for "msctf.dll".
 */
int SetInputScope(void *hwnd, int inputScope)
{
    (void)hwnd;
    (void)inputScope;
    return 0; /* S_OK */
}
