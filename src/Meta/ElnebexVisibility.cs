/*
 * Bit flags: the composite members OR together the single bits Api, WebFree and WebPaid.
 */
using System;

namespace Elnebex.Lib.Meta
{
    [Flags]
    public enum ElnebexVisibility
    {
        None = 0,
        Api = 1 << 0,
        WebFree = 1 << 1,
        WebPaid = 1 << 2,
        AllWeb = WebFree | WebPaid,
        All = Api | AllWeb,
        AllExceptFree = Api | WebPaid
    }
}
