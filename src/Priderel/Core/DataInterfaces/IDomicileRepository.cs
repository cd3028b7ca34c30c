namespace Priderel.Core.DataInterfaces
{
    /// <summary>
    /// The domiciles of the content.
    /// </summary>
    public interface IDomicileRepository
    {
    }
}
