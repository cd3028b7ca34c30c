using Priderel.Interfaces.Enums;

namespace Priderel.Core.ExtensionMethods
{
    public static class QualityExtensions
    {
        /// <summary>
        /// Basic abilities earn change points from the challenges they are tested in.
        /// </summary>
        public static bool UsesDifficultyRewardScheme(this Quality q)
        {
            return q != null && q.Category == Category.BasicAbility;
        }
    }
}
