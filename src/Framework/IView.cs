/*
 * Contracts between views and controllers: a controller binds to a view and unbinds from it,
 * untyped or typed to one view type, and a view reports whether it is disposed.
 */
namespace Galletor.Hunter.Framework
{
    public interface IView
    {
        bool IsDisposed { get; }
    }

    public interface IController
    {
        void Bind(IView view);

        void Unbind(IView view);
    }

    public interface IController<T> where T : IView
    {
        void Bind(T view);

        void Unbind(T view);
    }

    /// <summary>
    /// Registered with M6Main.RegisterUpdatable and updated every frame.
    /// </summary>
    public interface IUpdatable
    {
        void Update();
    }
}
