/* Stand-in for user32.dll's GetWindowThreadProcessId, which does not exist off Windows. The
   Excel stand-in's window belongs to this process and its main thread, whose id on Linux is the
   process id, so that id is the answer. */
#include <stdint.h>
#include <unistd.h>

uint32_t GetWindowThreadProcessId(void *hWnd, uint32_t *lpdwProcessId)
{
    if (lpdwProcessId)
        *lpdwProcessId = (uint32_t)getpid();
    return (uint32_t)getpid();
}
