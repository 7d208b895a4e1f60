/*
 * Android alert settings whose Cancelable starts from a shared default.
 */
namespace ZendaTra
{
    public class AlertAndroidOptions
    {
        public AlertAndroidOptions()
        {
            // The static default is read at construction, so changing it affects only later
            // instances.
            Cancelable = DefaultCancelable;
       }

       public bool Cancelable { get; set; }
       
       public static bool DefaultCancelable = true;
    }
}
