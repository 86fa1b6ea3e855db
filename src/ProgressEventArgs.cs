/*
 * Carries a single progress value, fixed at construction and exposed read-only through Percent.
 */
namespace Docs.Excel
{
    public class ProgressEventArgs
    {
        #region Constructors
        public ProgressEventArgs(float percent)
        {
            this.percent = percent;
        }
        #endregion

        #region Public members        
        public float Percent
        {
            get { return percent; }
        }
        #endregion

        #region Private members
        float percent;
        #endregion
    }
}
