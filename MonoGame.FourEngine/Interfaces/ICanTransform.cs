/*
 * Exposes a changeable collection of SpriteDrawHandler callbacks as transformations.
 */
using System.Collections.Generic;

namespace MonoGame.FourEngine.Interfaces
{
    public interface ICanTransform
    {
        ICollection<SpriteDrawHandler> Transformations { get; }
    }
}
