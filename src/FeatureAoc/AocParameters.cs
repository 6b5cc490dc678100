/*
 * Supplies the shared key that names and looks up the AocValue parameter in the view model's
 * parameter dictionary.
 */
namespace FeatureAoc
{
    public static class AocParameters
    {
        public static string AocValue => "AocValue";
    }
}
