/* Stand-in for the Windows shell (shell32.dll), which is not there off Windows. Built beside the
   program as libshell32.so, where Mono looks for shell32.dll. SHGetFileInfo clears the structure
   it is given and returns 0: no file gets a shell icon. */
#include <string.h>

void *SHGetFileInfo(const char *path, unsigned int attributes, void *info, unsigned int size, unsigned int flags)
{
    memset(info, 0, size);
    return 0;
}
