/*
 * Thirteen named widget kinds with implicit ordinals zero through twelve, so declaration order
 * sets each value.
 */
namespace Elnebex.Lib.Objects.Functions
{
    public enum ElnebexUiWidget
    {
        SliderInt,
        SliderFloat,
        SliderPercentage,
        Switch,
        Checkbox,
        Select,
        Option,
        TextArea,
        ImageSelector,
        AspectRatio,
        Seed,
        SelectInteger,
        LoraSetup
    }
}
