// ZXing.Net's net10.0 build has BarcodeReaderGeneric but no plain BarcodeReader: this one class
// hands on to it.
namespace ZXing
{
    public class BarcodeReader : BarcodeReaderGeneric { }
}
