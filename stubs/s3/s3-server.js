// Stands in for the Amazon S3 bucket "update-files" of Mirror 3 (https://update-files.s3.ap-south-1.amazonaws.com/), used by DownloaderAWS.
//
// Usage: node s3-server.js [--port N] [--data DIR] [--source DIR]
//   --port    port to listen on (127.0.0.1)     env S3_PORT,       default 4568
//   --data    s3rver data directory              env S3_DATA_DIR,   default a fresh /tmp/s3-update-files-XXXXXX (removed on exit)
//   --source  folder whose files are loaded       env S3_SOURCE_DIR, default /work/main/stubs/UpdateServer
//             into the bucket (relative path = key, e.g. HOUpdates/Tordarix.lst)
// Credentials: access key S3RVER, secret key S3RVER (s3rver's defaults).
// Prints "S3 stand-in ready: ..." once the bucket is loaded and the server listens.
'use strict';

const fs = require('fs');
const os = require('os');
const path = require('path');
const S3rver = require('s3rver');
const S3Object = require('s3rver/lib/models/object');

const BUCKET = 'update-files';
const ADDRESS = '127.0.0.1';

function parseArgs(argv) {
    const options = {};
    for (let i = 0; i < argv.length; i++) {
        const match = /^--([a-z]+)(?:=(.*))?$/.exec(argv[i]);
        if (!match) {
            throw new Error('Unknown argument: ' + argv[i]);
        }
        options[match[1]] = match[2] !== undefined ? match[2] : argv[++i];
    }
    return options;
}

function listFiles(root, dir, result) {
    for (const entry of fs.readdirSync(dir, { withFileTypes: true })) {
        const fullPath = path.join(dir, entry.name);
        if (entry.isDirectory()) {
            listFiles(root, fullPath, result);
        } else if (entry.isFile()) {
            result.push(fullPath);
        }
    }
    return result;
}

async function loadFolder(server, sourceDir) {
    const files = listFiles(sourceDir, sourceDir, []);
    for (const file of files) {
        const key = path.relative(sourceDir, file).split(path.sep).join('/');
        const stat = fs.statSync(file);
        await server.store.putObject(new S3Object(BUCKET, key, fs.createReadStream(file), {
            'content-type': 'binary/octet-stream',
        }));
        // Keep the source file's modification time as the object's LastModified.
        fs.utimesSync(server.store.getResourcePath(BUCKET, key, 'object'), stat.atime, stat.mtime);
    }
    return files.length;
}

async function main() {
    const args = parseArgs(process.argv.slice(2));
    const port = Number(args.port || process.env.S3_PORT || 4568);
    const sourceDir = path.resolve(args.source || process.env.S3_SOURCE_DIR || '/work/main/stubs/UpdateServer');
    let dataDir = args.data || process.env.S3_DATA_DIR;
    const temporaryDataDir = !dataDir;
    if (temporaryDataDir) {
        dataDir = fs.mkdtempSync(path.join(os.tmpdir(), 's3-update-files-'));
    } else {
        dataDir = path.resolve(dataDir);
        fs.mkdirSync(dataDir, { recursive: true });
    }

    const server = new S3rver({
        address: ADDRESS,
        port: port,
        directory: dataDir,
        silent: !process.env.S3_VERBOSE,
        configureBuckets: [{ name: BUCKET, configs: [] }],
    });

    await server.configureBuckets();
    let count = 0;
    if (fs.existsSync(sourceDir)) {
        count = await loadFolder(server, sourceDir);
    } else {
        console.error('Source folder ' + sourceDir + ' not found; bucket ' + BUCKET + ' starts empty.');
    }

    const address = await server.run();

    const finish = () => {
        if (temporaryDataDir) {
            fs.rmSync(dataDir, { recursive: true, force: true });
        }
        process.exit(0);
    };
    const shutdown = () => {
        server.close(finish);
        // Idle keep-alive connections can hold close() open; do not wait for them.
        setTimeout(finish, 1000).unref();
    };
    process.on('SIGINT', shutdown);
    process.on('SIGTERM', shutdown);

    console.log('S3 stand-in ready: http://' + address.address + ':' + address.port + '/' + BUCKET + '/ ('
        + count + ' files from ' + sourceDir + ', data in ' + dataDir + ')');
}

main().catch((err) => {
    console.error(err && err.stack ? err.stack : err);
    process.exit(1);
});
