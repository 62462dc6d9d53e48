// Stand-in for the Playtomic SDK (Playtomic): the server's answer to a request.
public class PResponse
{
    public bool success;
}
