/*
 * Something that is advanced step by step, given the elapsed deltaTime.
 */
namespace Galletor.Hunter.Framework.GameTime
{
    public interface ITick
    {
        void Tick(float deltaTime);
    }
}
