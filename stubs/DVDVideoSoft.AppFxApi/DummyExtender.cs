// Stand-in for DVDVideoSoft.AppFxApi.DummyExtender: the extender a program has when no host extends it; it does nothing.
namespace DVDVideoSoft.AppFxApi
{
    public class DummyExtender
    {
        public void DoAction(Defs.ACT action, object sender, object param1 = null, object param2 = null, object param3 = null)
        {
        }

        public object Get(Defs.PN name)
        {
            return null;
        }
    }
}
