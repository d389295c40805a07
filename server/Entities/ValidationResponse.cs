/*
 * Wraps validation errors of any type as the reply's Errors property.
 */
namespace DashboardMelvotor.Entities
{
    public class ValidationResponse<T>
    {
        public T Errors { get; set; }

        public ValidationResponse(T p_Errors)
        {
            Errors = p_Errors;
        }
    }
}
