/// <summary>
/// Socket handler: accept picks response api codes, socketCallBack receives request and response.
/// </summary>
public interface SocketCallBack
{
    void socketCallBack(RequestMessage request, ResponseMessage response);

    bool accept(int response_apicode);
}
