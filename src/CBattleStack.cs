/*
 * Holds a named stack level. StackUp adds without a bound, while StackDown floors at zero, so
 * level 2 lowered by 5 becomes 0.
 */
using DxLibDLL;

namespace status10
{
    class CBattleStack
    {
        private string name;
        private int level;

        public CBattleStack(string name, int level)
        {
            this.name = name;
            this.level = level;
        }
        public void StackUp(int uplevel)
        {
            this.level += uplevel;
        }
        public void StackDown(int downlevel)
        {
            this.level -= downlevel;
            if (this.level < 0) this.level = 0;
        }
        public int Level()
        {
            return this.level;
        }
        public string Name()
        {
            return this.name;
        }
    }
}
