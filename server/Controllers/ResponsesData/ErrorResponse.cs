/*
 * Wraps an error payload of any type as the reply's Errors property.
 */
namespace LicencesManagementServer.Controllers.ResponsesData
{
    public class ErrorResponse<T>
    {
        public T Errors { get; set; }

        public ErrorResponse(T p_Errors)
        {
            Errors = p_Errors;
        }
    }
}
