/// <summary>
/// What a disassembly or a soul box gives: refined souls of three grades and parts.
/// </summary>
public class DisassembleResultData
{
    public int Rs1;
    public int Rs2;
    public int Rs3;
    public int Parts;
}
