/*
 * Wraps a payload of any type as the reply's Data property.
 */
namespace DashboardMelvotor.Entities
{
    public class SuccessResponse<T>
    {
        public T Data { get; set; }

        public SuccessResponse(T p_Data)
        {
            Data = p_Data;
        }
    }
}
