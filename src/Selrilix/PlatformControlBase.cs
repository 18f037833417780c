/*
 * Default platform command channel: sending does nothing and reading returns an empty string.
 */
namespace Selrilix
{
    public class PlatformControlBase
    {
        public virtual void SendCommand(string szCmd)
        {   
        }

        public virtual string GetCommand()
        {
            return string.Empty;
        }
    }
}
