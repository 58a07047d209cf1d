/*
 * A mutable value type pairing a who text with an http text, both set by the constructor.
 */
namespace Melvitia.Types.Companies
{
    public struct ParamsCopyright
    {
        public string Who;
        public string Http;

        public ParamsCopyright(string who, string http)
        {
            this.Who = who;
            this.Http = http;
        }
    }
}
