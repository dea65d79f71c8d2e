namespace JALVITRA.Enums;

/// <summary>
/// Where a template sends its data; a header's Uid is the value of its gateway.
/// </summary>
public enum Gateway
{
    File = 1,
    Api = 2
}

public enum ObjType
{
    Invoice = 1,
    CreditNote = 2
}

public enum ReportLevel
{
    HeaderReport,
    HeaderPage,
    PageContent,
    FooterPage,
    FooterReport
}

public enum ReportLineStatus
{
    Active,
    Inactive
}
