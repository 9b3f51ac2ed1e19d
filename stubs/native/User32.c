/* Stand-in for User32's ShowWindow on Linux: no window is changed; like ShowWindow it answers whether
   the window was visible before, taken to be so for any window handle. */
int ShowWindow(void *hWnd, unsigned int cmd)
{
    return hWnd != 0;
}
