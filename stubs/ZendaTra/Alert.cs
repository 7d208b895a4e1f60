// Stand-in for the alert plug-in's Alert type, written for this project: src names it only as
// the parameter of IAlertPlatformAdapter.Show, which nothing implements or calls.
namespace ZendaTra
{
    public class Alert
    {
    }
}
