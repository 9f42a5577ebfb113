/*
 * Compile-time font settings and a label row limit for status10.
 */
namespace status10
{
    static class Config
    {
        public const int FONT_SIZE = 12;
        public const int FONT_THICKNESS = 3;

        public const int MAX_LABELROW = 25;
    }
}
