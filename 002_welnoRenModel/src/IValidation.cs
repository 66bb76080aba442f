/*
 * Contract for objects that validate themselves and report an error message.
 */
namespace welnoRen.Model
{
    public interface IValidation
    {
        bool IsValid { get; }

        string ErrorMessage { get; }

        void Validate();
    }
}
