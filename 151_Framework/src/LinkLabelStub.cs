internal class LinkLabelStub : ControlBase
{
    public LinkLabelStub()
    {
    }
}
