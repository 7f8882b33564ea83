namespace Galletor.Hunter.Model
{
    /// <summary>
    /// Marks a model class (a singleton that holds one module's server data).
    /// </summary>
    public interface IModel
    {
    }
}
