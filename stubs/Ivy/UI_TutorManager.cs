// Plain stand-in for the publisher's tutorial module (Ivy.Singleton, Ivy.UI_TutorManager): no tutorial runs here,
// so IsTutoring is always false and RunTutorWithName only logs.
namespace Ivy
{
    public class Singleton<T> where T : class, new()
    {
        static T instance;
        public static T GetInstance() { return instance ?? (instance = new T()); }
    }

    public class UI_TutorManager : Singleton<UI_TutorManager>
    {
        public bool IsTutoring() { return false; }
        public void RunTutorWithName(string name) { UnityEngine.Debug.Log("Tutor " + name); }
    }
}
