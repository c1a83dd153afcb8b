/*
 * Checks NetworkService's request flow against a local HttpListener that answers a single request
 * on the address read from the ServerSetting resource. Each test resets the engine, registers
 * callbacks, runs the player loop until idle, and then checks several things. These are the
 * recorded request path and body, which callbacks fired, the inner loading indicator, and service
 * pooling.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using BaseFrame;
using DorteTor;
using DorteTor.Service;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class NetworkTests
{
    /// <summary>
    /// Set by the listener's background task; they stay null if no request arrived.
    /// </summary>
    private string _path;
    private string _body;

    public NetworkTests()
    {
        // xUnit makes a new instance for each test, so this reset runs before every test.
        CleanEngine.Reset();
    }

    private static string ServerUrl()
    {
        return JObject.Parse(Resources.Load<TextAsset>("ServerSetting").text).Value<string>("gameServerUrl");
    }

    /// <summary>
    /// Answers one request with the reply on the setting's address, keeping what was asked.
    /// </summary>
    private HttpListener Listen(string reply)
    {
        HttpListener listener = new HttpListener();
        // HttpListener prefixes must end in a slash, so any trailing slash is trimmed and exactly
        // one is appended.
        listener.Prefixes.Add(ServerUrl().TrimEnd('/') + "/");
        listener.Start();
        // Serves a single request; leaving the test's using block disposes the listener whether or
        // not a request came.
        Task.Run(async () =>
        {
            HttpListenerContext context = await listener.GetContextAsync();
            using (StreamReader reader = new StreamReader(context.Request.InputStream))
                _body = reader.ReadToEnd();
            _path = context.Request.Url.AbsolutePath;
            byte[] data = Encoding.UTF8.GetBytes(reply);
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(data, 0, data.Length);
            context.Response.Close();
        });
        return listener;
    }

    [Fact]
    public void ASuccessfulReplyReachesPreSuccessAndSuccessAndThePoolGetsTheServiceBack()
    {
        ResponseContextBase preSuccess = null;
        UserTutorialStepUpService.ResponseContext success = null;
        bool error = false;
        NetworkService.Instance.OnPreSuccess += res => preSuccess = res;
        UserTutorialStepUpService service = UserTutorialStepUpService.Spawn();
        service.Context.step_idx = 3;

        // Reply code 1000 reaches OnSuccess here, while 1105 in the next test reaches only
        // OnError, so the code in the reply decides which callback fires.
        using (Listen("{\"code\":1000,\"reward_exp\":25}"))
        {
            service.Request().OnSuccess(res => success = res).OnError(res => error = true);
            Assert.True(BF_UiManager.Instance.transform.Find("innerLoading").gameObject.activeSelf);
            PlayerLoop.RunUntilIdle(5f);
        }

        Assert.Equal("/tutorialstepup", _path);
        Assert.Equal(3, JObject.Parse(_body).Value<int>("step_idx"));
        Assert.Equal(25, success.reward_exp);
        Assert.Same(success, preSuccess);
        Assert.False(error);
        Assert.False(BF_UiManager.Instance.transform.Find("innerLoading").gameObject.activeSelf);
        // Spawn handing back the same instance shows the finished service returned to the pool.
        Assert.Same(service, UserTutorialStepUpService.Spawn());
    }

    [Fact]
    public void ARefusalCodeReachesOnlyTheErrorCallback()
    {
        int errorCode = 0;
        bool success = false;
        NetworkService.Instance.OnPreSuccess += res => success = true;

        using (Listen("{\"code\":1105,\"nickname\":\"Angler\"}"))
        {
            WithdrawAccountService.Spawn().Request().OnSuccess(res => success = true).OnError(res => errorCode = res.code);
            PlayerLoop.RunUntilIdle(5f);
        }

        Assert.Equal("/user/at/wd", _path);
        Assert.Equal(1105, errorCode);
        Assert.False(success);
    }

    [Fact]
    public void NoConnectionIsAnErrorThatTheDefaultHandlerShowsAsNoNetwork()
    {
        bool success = false;
        bool okPressed = false;
        BF_Localization.Instance.SetCurrentLanguage(SystemLanguage.English);

        // No listener is started, so the request can't connect; the default handler shows the
        // English no-network popup, and its OK runs the given callback and removes the popup.
        WithdrawAccountService.Spawn().Request(false)
            .OnSuccess(res => success = true)
            .OnError(res => NetworkService.DefaultErrorHandler(res, () => okPressed = true));
        PlayerLoop.RunUntilIdle(5f);

        BasePopup popup = UnityEngine.Object.FindObjectOfType<BasePopup>();
        Assert.False(success);
        Assert.Equal("No network connection.", popup.transform.Find("textInfo").GetComponent<Text>().text);

        popup.BtnOk();
        Assert.True(okPressed);
        Assert.False(FlowNavigation.Instance.Has(FlowNavigation.UiLayer.System, "Popup"));
    }
}
