/*
 * Stand-in for the one Windows gdi32 call the theme engine makes, AddFontMemResourceEx, for
 * running under Mono on Linux (ThemeEngine.dll.config maps gdi32.dll to this library). On Windows
 * the call registers the font with GDI; under Mono nothing reads that registration, so this only
 * answers as Windows does: a non-zero handle and a count of one for a non-empty buffer, zero
 * otherwise.
 */
#include <stddef.h>
#include <stdint.h>

void *AddFontMemResourceEx(void *pFileView, uint32_t cjSize, void *pvReserved, uint32_t *pNumFonts)
{
    (void)pvReserved;
    if (pFileView == NULL || cjSize == 0)
    {
        if (pNumFonts != NULL) *pNumFonts = 0;
        return NULL;
    }
    if (pNumFonts != NULL) *pNumFonts = 1;
    return pFileView;
}
