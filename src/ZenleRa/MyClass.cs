/*
 * Empty class holding only a public parameterless constructor.
 */
namespace ZenleRa
{
    public class MyClass
    {
        public MyClass()
        {
        }
    }
}
