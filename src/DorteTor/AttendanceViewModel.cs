using DorteTor.Service;

namespace DorteTor
{
    /// <summary>
    /// The daily attendance state. IsFirstAttendance is true when today's attendance was already
    /// checked, so the lobby skips the attendance popup.
    /// </summary>
    public class AttendanceViewModel
    {
        public bool IsFirstAttendance { get; private set; }

        public WaitForResponse RequestAttendanceInfo()
        {
            var service = AttendanceInfoService.Spawn();
            return service.Request(true).OnSuccess(res =>
            {
                IsFirstAttendance = res.is_attended;
            });
        }
    }
}
