/*
 * Holds one traced SMTP message as plain string properties, each backed by its own private field
 * with no validation or conversion.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

/// <summary>
/// Every property is a plain get/set pair, so values stay exactly as assigned, including null.
/// </summary>
public class SMTPTraceMessage
{
    private string _messID;
    private string _time;
    private string _clientIP;
    private string _smtpRecv;
    private string _smtpSend;
    private string _rx;
    private string _tx;
    private string _rule;
    private string _action;
    private string _weigh;
    private string _tag;

    public string MessID
    {
        get { return _messID; }
        set { _messID = value; }
    }
    public string Time
    {
        get { return _time; }
        set { _time = value; }
    }
    public string ClientIP
    {
        get { return _clientIP; }
        set { _clientIP = value; }
    }
    public string SMTPRecv
    {
        get { return _smtpRecv; }
        set { _smtpRecv = value; }
    }
    public string SMTPSend
    {
        get { return _smtpSend; }
        set { _smtpSend = value; }
    }
    public string Rx
    {
        get { return _rx; }
        set { _rx = value; }
    }
    public string Tx
    {
        get { return _tx; }
        set { _tx = value; }
    }
    public string Rule
    {
        get { return _rule; }
        set { _rule = value; }
    }
    public string Action
    {
        get { return _action; }
        set { _action = value; }
    }
    public string Weigh
    {
        get { return _weigh; }
        set { _weigh = value; }
    }
    public string Tag
    {
        get { return _tag; }
        set { _tag = value; }
    }
}
