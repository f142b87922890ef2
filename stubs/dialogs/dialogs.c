/*
 * Stand-in for the Windows file and folder dialogs (Comdlg32.dll GetOpenFileName and
 * GetSaveFileName, shell32.dll SHBrowseForFolder and SHGetPathFromIDList), built by the build
 * under both names. A dialog asks the host through the handler it registered: the host is given
 * the dialog's title and writes the chosen path; an empty path cancels.
 */
#include <string.h>

typedef int (*dialog_handler)(const char *title, char *path, int size);

static dialog_handler handler;
static char chosen[4096];

void SetDialogHandler(dialog_handler h)
{
    handler = h;
}

static int ask(const char *title, char *path, int size)
{
    if (!handler || !path || size <= 0)
        return 0;
    path[0] = 0;
    return handler(title ? title : "", path, size) > 0 && path[0] != 0;
}

/* OpenFileName as the program marshals it, field for field. */
typedef struct
{
    int structSize;
    void *dlgOwner;
    void *instance;
    char *filter;
    char *customFilter;
    int maxCustFilter;
    int filterIndex;
    char *file;
    int maxFile;
    char *fileTitle;
    int maxFileTitle;
    char *initialDir;
    char *title;
    int flags;
    short fileOffset;
    short fileExtension;
    char *defExt;
    void *custData;
    void *hook;
    char *templateName;
    void *reservedPtr;
    int reservedInt;
    int flagsEx;
} OpenFileName;

/* OpenDialogDir (BROWSEINFO) as the program marshals it. */
typedef struct
{
    void *hwndOwner;
    void *pidlRoot;
    char *pszDisplayName;
    char *lpszTitle;
    unsigned int ulFlags;
    void *lpfn;
    void *lParam;
    int iImage;
} OpenDialogDir;

int GetOpenFileName(OpenFileName *ofn)
{
    return ask(ofn->title, ofn->file, ofn->maxFile);
}

int GetSaveFileName(OpenFileName *ofn)
{
    return ask(ofn->title, ofn->file, ofn->maxFile);
}

/* A copy of the chosen folder stands for its item list, which the caller frees (CoTaskMemFree,
 * free() here). */
void *SHBrowseForFolder(OpenDialogDir *info)
{
    if (!ask(info->lpszTitle, chosen, sizeof chosen))
        return 0;
    return strdup(chosen);
}

/* The program hands a buffer of 2000 characters. */
int SHGetPathFromIDList(void *pidl, char *path)
{
    if (!pidl || !path)
        return 0;
    strncpy(path, (const char *)pidl, 1999);
    path[1999] = 0;
    return 1;
}
