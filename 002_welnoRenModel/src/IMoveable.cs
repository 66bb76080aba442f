/*
 * Internal contract for moving an item up or down by index.
 */
namespace welnoRen.Model
{
    internal interface IMoveable
    {
        void MoveUp(int index);

        void MoveDown(int index);
    }
}
