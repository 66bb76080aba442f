/*
 * Two move directions; Up is 0 and therefore the default.
 */
namespace welnoRen.Model
{
    public enum MoveDirection
    {
		Up,
		Down	
    }
}
