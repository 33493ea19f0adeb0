/*
 * Defines two unit kinds with the fixed values 1 and 2.
 */
namespace RedCartSklep
{
    public enum TypJednostki
    {
        CzasRealizacji = 1,
        CzasGwarancji = 2,
    }
}
